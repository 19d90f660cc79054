/*
 * Plays cap1game3, cap2game1, cap2game2 and cap2game3. Each round's right answer is worked out
 * from what the scene shows: a frame's colour, a matching picture, a tube's colour, or the last
 * sound's name. The tests also make one wrong move in the first round to check that a life is
 * lost. The sound checks count the "♪ " lines that AudioSource.Play prints.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Chapter2Tests : PlayTest
{
    [Fact]
    public void ColorizeFormsColoursEveryShapeLikeItsFrame()
    {
        Load("cap1game3");
        string[] types = { "circle", "square", "triangle" };
        for (int level = 0; level < 2; level++)
        {
            if (level == 1)
            {
                // No frame chosen yet on the new level: a triangle keeps its colour.
                GameObject triangle = Engine.ActiveObjects().First(o => o.name.StartsWith("triangle") && o.name != "triangleFrame");
                Click(triangle.name);
                Assert.Equal(Color.white, triangle.GetComponent<SpriteRenderer>().color);
            }
            foreach (string type in types)
            {
                SpriteRenderer frame = Find<SpriteRenderer>(type + "Frame");
                // The colour is read before the click, since choosing a frame changes its alpha.
                Color colour = frame.color;
                Click(type + "Frame");
                // A chosen frame has alpha 0.3. If the first click did not leave it so, a second
                // click does.
                if (frame.color.a != 0.3f) Click(type + "Frame");
                // The shapes are the active objects directly under an object whose name starts
                // with "level", where that level object itself has a parent.
                GameObject[] shapes = Engine.ActiveObjects().Where(o => o.transform.parent != null
                    && o.transform.parent.name.StartsWith("level") && o.transform.parent.parent != null).ToArray();
                if (level == 0 && type == "circle")
                {
                    // Painting a shape of another type with the circle frame chosen costs a life.
                    Click(shapes.First(s => !s.name.StartsWith(type)).name);
                    AssertLifeLost();
                }
                foreach (GameObject shape in shapes.Where(s => s.name.StartsWith(type)))
                {
                    Click(shape.name);
                    // Each shape of the chosen type must end with the frame's colour as read
                    // before it was chosen.
                    Assert.Equal(colour, shape.GetComponent<SpriteRenderer>().color);
                }
                Wait(1.1f);
            }
            Wait(1.5f);
        }
        AssertWon("cap1game3");
    }

    [Fact]
    public void BaloonsSendsTheBalloonWithBubusPictureToIris()
    {
        Load("cap2game1");
        for (int round = 0; round < 5; round++)
        {
            string picture = Shown("bubu/picture");
            // The right balloon is the one whose picture matches Bubu's.
            int right = Enumerable.Range(0, 3).First(i => Shown("baloon" + i + "/picture") == picture);
            if (round == 0)
            {
                Click("relistenButton");
                // Pressing relisten plays the question voice once more, so its count rises by one
                // each time.
                Assert.Equal(1, Count("♪ where-is-the-"));
                // The next balloon round is always wrong. For example, right 2 gives wrong 0.
                int wrong = (right + 1) % 3;
                Click("baloon" + wrong + "/picture");
                AssertLifeLost();
                // A missed balloon's object is gone from the scene.
                Assert.Null(Find("baloon" + wrong));
                Wait(1);
                Click("relistenButton");
                Assert.Equal(2, Count("♪ where-is-the-"));
            }
            Click("baloon" + right + "/picture");
            Wait(3.5f);
            // Sending the right balloon plays Iris's clip for that picture.
            Assert.Contains("♪ iris-gets-the-" + picture, Output);
        }
        AssertWon("cap2game1");
    }

    [Fact]
    public void ColorizeButterflyColoursTheRightWingsFromTheTubes()
    {
        Load("cap2game2");
        string[] tubes = { "red", "yellow", "green", "blue" };
        string selected = null;
        foreach (string part in new[] { "upperWing", "lowerWing", "spot" })
        {
            Color colour = Find<SpriteRenderer>("left/" + part).color;
            // The tube to use is the one whose colour equals this part on the left butterfly.
            string tube = tubes.First(t => Find<SpriteRenderer>(t).color == colour);
            if (selected == null)
            {
                // On the first part only, another tube is picked and the right wing part is
                // painted with it, which costs a life.
                Click(tubes.First(t => t != tube));
                Click("right/" + part);
                AssertLifeLost();
            }
            // The chosen tube stays selected between parts, so it is clicked only when it changes.
            if (tube != selected) Click(tube);
            selected = tube;
            Click("right/" + part);
            Assert.Equal(colour, Find<SpriteRenderer>("right/" + part).color);
            Wait(1.1f);
        }
        AssertWon("cap2game2");
    }

    [Fact]
    public void CountInsectsFindsTheOneOrManyThatTheVoiceAsksFor()
    {
        Load("cap2game3");
        for (int round = 0; round < 5; round++)
        {
            // The last sound's name is split at '-'. asked[1] must equal what the insect shows,
            // and asked[0] what its child named asked[1] shows.
            string[] asked = LastSound().Split('-');
            int right = Enumerable.Range(0, 4).First(i => Shown("insect" + i) == asked[1] && Shown("insect" + i + "/" + asked[1]) == asked[0]);
            if (round == 0)
            {
                // The next insect round is always wrong. For example, right 3 gives insect0.
                Click("insect" + (right + 1) % 4);
                AssertLifeLost();
                Assert.Equal("bubuSad", Shown("bubu"));
            }
            Click("insect" + right);
            Assert.Equal("bubuHappy", Shown("bubu"));
            Wait(1.1f);
        }
        AssertWon("cap2game3");
    }
}

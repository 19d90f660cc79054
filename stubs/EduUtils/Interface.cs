// Replacement of the maker's EduUtils library (EduUtils.Interface and below), which cannot be had: navigation
// between scenes, the movie configuration, the video player stand-in (no video decoding here: it prints the
// movie and then loads the next scene) and MainInterface, a billing stand-in that never sells the game.
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using EduUtils.Events;
using EduUtils.Interface.Navigation;
using EduUtils.Interface.Video;

namespace EduUtils.Interface
{
    public class MainInterface : MonoBehaviour
    {
        // The purchase: false, unpaid. Nothing here sets it.
        public static bool ownsGame = false;

        public void showBuyBox(GameObject target, MouseEventType type)
        {
            Debug.Log("buy box shown for " + (target != null ? target.name : "the game") + ": nothing is sold here");
        }
    }
}

namespace EduUtils.Interface.Navigation
{
    public class Navigator : MonoBehaviour
    {
        static Navigator instance;
        public float fadeTime = 0.5f;

        // True from LoadLevel until the scene has loaded.
        public bool isLoading { get; private set; }

        public static Navigator getInstance()
        {
            if (instance == null)
            {
                GameObject gameObject = new GameObject("Navigator");
                DontDestroyOnLoad(gameObject);
                instance = gameObject.AddComponent<Navigator>();
            }
            return instance;
        }

        public void LoadLevel(string levelName)
        {
            isLoading = true;
            StartCoroutine(Loading(levelName));
        }

        IEnumerator Loading(string levelName)
        {
            yield return new WaitForSeconds(fadeTime);
            SceneManager.LoadScene(levelName);
            yield return null;
            isLoading = false;
        }
    }
}

namespace EduUtils.Interface.Events
{
    public class NavigationEventParams
    {
        public enum EventType { START }
        public enum NavigationTargetType { MOVIE }

        public readonly EventType eventType;
        public readonly NavigationTargetType targetType;
        public readonly string target;

        public NavigationEventParams(EventType eventType, NavigationTargetType targetType, string target)
        {
            this.eventType = eventType;
            this.targetType = targetType;
            this.target = target;
        }
    }

    public class NavigationEventSystem
    {
        static NavigationEventSystem instance;

        public static NavigationEventSystem getInstance()
        {
            if (instance == null) instance = new NavigationEventSystem();
            return instance;
        }

        // Starting a MOVIE target plays the configured movie.
        public void dispatchNavivigationStartEvent(NavigationEventParams eventParams)
        {
            if (eventParams.eventType == NavigationEventParams.EventType.START
                && eventParams.targetType == NavigationEventParams.NavigationTargetType.MOVIE)
                Navigator.getInstance().LoadLevel("VideoPlayer");
        }
    }
}

namespace EduUtils.Interface.Video
{
    // The movie to play next and where to go after it; the flags only steer the real player's buttons.
    public class MovieConfig
    {
        public enum MovieType { NORMAL }

        public static MovieConfig current;
        public string movie, nextScene, replayScene;

        public static MovieConfig Create(string movie, string nextScene, string replayScene, bool flag1, bool flag2,
            bool flag3, bool flag4, bool flag5, MovieType movieType, bool flag6)
        {
            current = new MovieConfig { movie = movie, nextScene = nextScene, replayScene = replayScene };
            return current;
        }
    }

    // Video player stand-in: prints the configured movie and, once it has "played", loads the next scene.
    public class MoviePlayer : MonoBehaviour
    {
        public float movieLength = 2f;

        void Start()
        {
            Debug.Log("movie: " + MovieConfig.current.movie);
            Invoke("MovieDone", movieLength);
        }

        void MovieDone()
        {
            Navigator.getInstance().LoadLevel(MovieConfig.current.nextScene);
        }
    }
}

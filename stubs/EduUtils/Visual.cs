// Replacement of the maker's EduUtils library (EduUtils.Visual and EduUtils.Visual.FadeScreen), which cannot be
// had: sequences that show one child at a time, the lives, the grey of locked buttons and the fade screen.
using System.Collections;
using UnityEngine;

namespace EduUtils.Visual
{
    // Its children are the child objects that it has when it wakes; the current one is shown, the others hidden.
    public class ObjectSequence : MonoBehaviour
    {
        public GameObject[] children;
        public int CurrentChildIndex { get; private set; }

        public GameObject CurrentChild { get { return children[CurrentChildIndex]; } }

        void Awake()
        {
            children = new GameObject[transform.childCount];
            for (int i = 0; i < children.Length; i++) children[i] = transform.GetChild(i).gameObject;
            if (children.Length > 0) setCurrentChildIndex(CurrentChildIndex);
        }

        public void setCurrentChildIndex(int index)
        {
            CurrentChildIndex = index;
            for (int i = 0; i < children.Length; i++) children[i].SetActive(i == index);
        }
    }

    // Its lives are its child objects.
    public class LifeHUD : MonoBehaviour
    {
        // Hides one life and returns how many are left.
        public int decreaseLifes()
        {
            int left = 0;
            bool hidden = false;
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                GameObject life = transform.GetChild(i).gameObject;
                if (!life.activeSelf) continue;
                if (hidden) left++;
                else
                {
                    life.SetActive(false);
                    hidden = true;
                }
            }
            return left;
        }
    }

    public class EDUGrayscale : MonoBehaviour
    {
        void Awake()
        {
            SpriteRenderer sprite = GetComponent<SpriteRenderer>();
            if (sprite != null) sprite.color = new Color(0.5f, 0.5f, 0.5f, sprite.color.a);
        }
    }
}

namespace EduUtils.Visual.FadeScreen
{
    public enum FadeState { UNINITIALIZED, INVISIBLE, VISIBLE }

    // A black screen over the scene.
    public class FadeScreen : MonoBehaviour
    {
        public delegate void FadeDeleage(FadeScreen target, FadeState state);
        public event FadeDeleage FadeEvent;
        SpriteRenderer screen;

        public static FadeScreen CreateFadeScreen(FadeState state, string sortingLayer)
        {
            GameObject gameObject = new GameObject("FadeScreen");
            FadeScreen fadeScreen = gameObject.AddComponent<FadeScreen>();
            fadeScreen.screen = gameObject.AddComponent<SpriteRenderer>();
            fadeScreen.screen.sortingLayerName = sortingLayer;
            fadeScreen.SetAlpha(state == FadeState.VISIBLE ? 1 : 0);
            return fadeScreen;
        }

        // Fades in over fade seconds (VISIBLE), holds, then fades out again (INVISIBLE).
        public void FadeInOut(float fade, float hold)
        {
            StartCoroutine(Fading(fade, hold));
        }

        IEnumerator Fading(float fade, float hold)
        {
            for (float t = 0; t < fade; t += Time.deltaTime)
            {
                SetAlpha(t / fade);
                yield return null;
            }
            SetAlpha(1);
            if (FadeEvent != null) FadeEvent(this, FadeState.VISIBLE);
            yield return new WaitForSeconds(hold);
            for (float t = 0; t < fade; t += Time.deltaTime)
            {
                SetAlpha(1 - t / fade);
                yield return null;
            }
            SetAlpha(0);
            if (FadeEvent != null) FadeEvent(this, FadeState.INVISIBLE);
        }

        void SetAlpha(float alpha) { screen.color = new Color(0, 0, 0, alpha); }
    }
}

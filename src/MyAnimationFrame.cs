/*
 * Flip-book animation: every timebetweenframe seconds, the current frame object is hidden and the
 * next one shown, wrapping to the first after the last.
 */
using UnityEngine;


    public class MyAnimationFrame : MonoBehaviour
    {
        float counter;
        public float timebetweenframe;
        public GameObject[] frameToPlay;
        int currentFrame = 0;
        bool DoAnimation;
        public bool AnimateOnce;
        // Use this for initialization
        void Start()
        {

            DoAnimation = true;

        }

        void AnimateFrames()
        {
            counter += Time.deltaTime;
            if (counter > timebetweenframe)
            {
                // Only the frame at currentFrame is hidden, so which frames start visible depends
                // on how the scene is set up.
                frameToPlay[currentFrame].SetActive(false);
                currentFrame += 1;
                // With 4 frames, the shown index runs 0, 1, 2, 3, then back to 0.
                if (currentFrame >= frameToPlay.Length)
                {
        
                        currentFrame = 0;
                    
                }
                frameToPlay[currentFrame].SetActive(true);
                counter = 0;

            }
        }

        // Update is called once per frame
        void Update()
        {
            if (DoAnimation)
            {
                AnimateFrames();

            }


        }
    }

/*
 * Shows layered frame animations by stacking child objects, each drawn by a UI Image or a
 * SpriteRenderer, and swapping their sprites. Named sequences are built one frame per AddAnimation
 * call. A frame starts with only image keys, and createframe is yielded to fill its sprites before
 * it is drawn. Playback runs as a single coroutine: gotoAndPlay and gotoAndStop first stop all
 * coroutines, and stop and play hand off through mpaused and the current label. Both goto methods
 * do nothing until mready is true, which this class only ever sets false.
 */
using PelroRex.Lib.Model;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PelroRex.Lib.View
{
    public class BaseBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Layer i shows sprite i of each frame. Each layer must carry an Image when ImageMode is
        /// set, and a SpriteRenderer otherwise.
        /// </summary>
        [SerializeField]
        protected GameObject[] Layers;

        /// <summary>
        /// Picks Image or SpriteRenderer for this object and every layer. Each sprite access
        /// branches on it.
        /// </summary>
        [SerializeField]
        protected bool ImageMode;

        [SerializeField]
        protected PreSetMotions Presets;

        /// <summary>
        /// Gates gotoAndPlay and gotoAndStop. It is protected and only set false here, so playback
        /// waits until a derived class sets it true.
        /// </summary>
        protected bool mready;
        protected bool mloop;
        /// <summary>
        /// Set true by stop and gotoAndStop. play refuses to run unless it is true.
        /// </summary>
        protected bool mpaused;

        protected List<string> mkeys;
        protected Dictionary<string, VSData> msprites;
        private string mCurrentAnimation;
        /// <summary>
        /// Maps a label to its frames. Awake creates it and resetData replaces it.
        /// </summary>
        protected Dictionary<string, AnimationSequence> Animations;

        /// <summary>
        /// Seconds each frame stays on screen. With 4 frames and 0.5, one pass takes 2 seconds.
        /// </summary>
        public float FrameTime = 0.5f;

        public BaseBehaviour() { }

        /// <summary>
        /// Hides this object's own renderer and every layer, so nothing shows until a frame is
        /// drawn.
        /// </summary>
        private void Awake()
        {
            if (ImageMode)
            {
                gameObject.GetComponent<Image>().enabled = false;
            }
            else
            {
                gameObject.GetComponent<SpriteRenderer>().enabled = false;
            }

            mkeys = new List<string>();
            msprites = new Dictionary<string, VSData>();
            Animations = new Dictionary<string, AnimationSequence>();
            mready = false;
            mloop = false;
            mpaused = false;
            
            for (int i = 0; i < Layers.Length; i++)
            {
                if (ImageMode)
                {
                    Layers[i].GetComponent<Image>().enabled = false;
                }
                else
                {
                    Layers[i].GetComponent<SpriteRenderer>().enabled = false;
                }
            }
        }

        /// <summary>
        /// Stops playback first, so no running coroutine keeps drawing frames from the discarded
        /// sequences. mready returns to false, so animations must be registered and the flag set
        /// again.
        /// </summary>
        protected void resetData()
        {
            StopAllCoroutines();

            mkeys = new List<string>();
            msprites = new Dictionary<string, VSData>();
            Animations = new Dictionary<string, AnimationSequence>();
            mready = false;
            mloop = false;
            mpaused = false;
            
            for (int i = 0; i < Layers.Length; i++)
            {
                if (ImageMode)
                {
                    Layers[i].GetComponent<Image>().enabled = false;
                }
                else
                {
                    Layers[i].GetComponent<SpriteRenderer>().enabled = false;
                }
            }
        }

        /// <summary>
        /// A null sprite disables the layer instead of drawing it empty.
        /// </summary>
        protected void SetLayer(int layer_num, Sprite sprite)
        {
            if (ImageMode)
            {
                Layers[layer_num].GetComponent<Image>().enabled = (sprite != null) ? true : false;
                Layers[layer_num].GetComponent<Image>().sprite = sprite;
            }
            else
            {
                Layers[layer_num].GetComponent<SpriteRenderer>().enabled = (sprite != null) ? true : false;
                Layers[layer_num].GetComponent<SpriteRenderer>().sprite = sprite;
            }
        }

        /// <summary>
        /// Each call appends one frame to the label, and the first call creates the sequence. More
        /// keys than layers is logged and dropped. Fewer is accepted: 2 keys on 3 layers gives a
        /// frame that always counts as short.
        /// </summary>
        protected void AddAnimation(string key, string[] image_keys)
        {
            if (image_keys.Length > Layers.Length)
            {
                string msg = string.Format("Wrong layer number in animation! Must to be {0}, but present {1}\nPresented keys:", Layers.Length, image_keys.Length);
                foreach (string key1 in image_keys)
                    msg += "\n" + key1;
                Debug.LogError(msg, this);
                return;
            }

            if (Animations.ContainsKey(key))
            {
                Animations[key].Add(image_keys);
            }
            else
            {
                Animations.Add(key, new AnimationSequence(image_keys));
            }
        }

        /// <summary>
        /// Yielded before any frame whose Sprites list is shorter than Layers. The base version
        /// waits one frame and fills nothing, so sprites appear only if an override fills them from
        /// Keys.
        /// </summary>
        protected virtual IEnumerator createframe(AnimationFrame item)
        {            
            yield return null;
        }

        /// <summary>
        /// Layers past Sprites.Count are left untouched and keep their previous sprite. When Points
        /// is non-empty, it must hold at least Sprites.Count entries, since it is indexed alongside
        /// Sprites.
        /// </summary>
        private void SetFrame(AnimationFrame frame)
        {
            if (Layers.Length < frame.Sprites.Count)
            {
                Debug.LogWarning(string.Format("layer&sprites count no match. {0}<{1}", Layers.Length, frame.Sprites.Count), this);
                return;
            }

            for (int i = 0; i < frame.Sprites.Count; i++)
            {
                if (ImageMode)
                {
                    Layers[i].GetComponent<Image>().enabled = (frame.Sprites[i] != null) ? true : false;
                    Layers[i].GetComponent<Image>().sprite = frame.Sprites[i];
                }
                else
                {
                    Layers[i].GetComponent<SpriteRenderer>().enabled = (frame.Sprites[i] != null) ? true : false;
                    Layers[i].GetComponent<SpriteRenderer>().sprite = frame.Sprites[i];
                }

                if (frame.Points.Count > 0)
                {
                    Layers[i].transform.localPosition = frame.Points[i];
                }
            }
        }

        /// <summary>
        /// frame_num must be below the sequence's frame count, because the Frames indexer is not
        /// range-checked here.
        /// </summary>
        protected IEnumerator SetupFrame(string anim_key, int frame_num)
        {
            if (!Animations.ContainsKey(anim_key))
            {
                Debug.LogError(string.Format("Animation with key [{0}] not exists!", anim_key), this);
                yield break;
            }

            AnimationFrame item = Animations[anim_key].Frames[frame_num];

            if (item.Sprites.Count < Layers.Length)
            {                
                yield return createframe(item);
            }

            SetFrame(item);
        }

        /// <summary>
        /// Marks the animation paused and non-looping before drawing the frame. A missing key only
        /// logs here, and SetupFrame then logs again and exits.
        /// </summary>
        private IEnumerator _StopAnimation(string anim_key, int frame_num)
        {
            if (!Animations.ContainsKey(anim_key))
            {
                Debug.LogError(string.Format("Animation with key [{0}] not exists!", anim_key), this);
            }

            mCurrentAnimation = anim_key;
            mloop = false;
            mpaused = true;
            yield return SetupFrame(anim_key, frame_num);
        }

        /// <summary>
        /// Each step fills the frame if it is short, draws it, then waits FrameTime. mloop is read
        /// only after a full pass, so a non-looping run ends with its last frame still shown.
        /// </summary>
        private IEnumerator _PlayAnimation(string anim_key, bool loop)
        {
            if (!Animations.ContainsKey(anim_key))
            {
                Debug.LogError(string.Format("Animation with key [{0}] not exists!", anim_key), this);
                yield break;
            }

            mCurrentAnimation = anim_key;
            mloop = loop;
            mpaused = false;

            while (true)
            {
                foreach (AnimationFrame item in Animations[anim_key].Frames)
                {
                    if (item.Sprites.Count < Layers.Length)
                    {                        
                        yield return createframe(item);
                    }

                    SetFrame(item);

                    yield return new WaitForSeconds(FrameTime);
                }

                // Because mloop is read on each pass, clearing it mid-run lets the current pass
                // finish.
                if (!mloop) break;
            }
            
        }


        /// <summary>
        /// Restarts from frame 0 even when the same label is already playing.
        /// </summary>
        public void gotoAndPlay(string label, bool loop = true)
        {
            if (!mready) return;

            if (!Animations.ContainsKey(label))
            {
                Debug.LogWarning("dont set motion label=" + label);
                return;
            }

            StopAllCoroutines();
            StartCoroutine(_PlayAnimation(label, loop));
        }

        public void gotoAndStop(string label, int frameNum = 0)
        {
            if (!mready) return;

            if (!Animations.ContainsKey(label))
            {
                Debug.LogWarning("dont set motion label=" + label);
                return;
            }

            StopAllCoroutines();
            StartCoroutine(_StopAnimation(label, frameNum));
        }
        
        public string nowlabel
        {
            get
            {
                return mCurrentAnimation;
            }
        }

        public bool ready
        {
            get
            {
                return mready;
            }
        }

        /// <summary>
        /// Resumes from the first frame of the current label, not from where playback stopped.
        /// After a non-looping run ends on its own, mpaused stays false, so play warns until stop
        /// is called.
        /// </summary>
        public void play(bool loop = true)
        {
            if (mCurrentAnimation == null)
            {
                Debug.LogWarning("dont set motion label");
                return;
            }

            if (!mpaused)
            {
                Debug.LogWarning("dont paused");
                return;
            }
            StartCoroutine(_PlayAnimation(mCurrentAnimation, loop));
        }

        /// <summary>
        /// Halts the coroutine and leaves the current frame on screen.
        /// </summary>
        public void stop()
        {
            if (!mpaused)
            {
                mpaused = true;
                StopAllCoroutines();
            }
            else
            {
                Debug.LogWarning("already paused");
            }
        }

        /// <summary>
        /// Clears readiness so goto calls made during teardown do nothing.
        /// </summary>
        private void OnDestroy()
        {
            mready = false;
            StopAllCoroutines();
        }

        protected struct VSData
        {
            public Sprite sp;
            public List<Vector3> points;

        }

        protected class AnimationSequence
        {
            public List<AnimationFrame> Frames = new List<AnimationFrame>();

            public AnimationSequence(string[] first_frame)
            {
                this.Frames.Add(new AnimationFrame(first_frame));
            }

            public void Add(string[] frame_keys)
            {
                this.Frames.Add(new AnimationFrame(frame_keys));
            }
        }

        /// <summary>
        /// Keys come from AddAnimation. Sprites and Points start empty and are read in parallel by
        /// layer index.
        /// </summary>
        protected class AnimationFrame
        {
            public string[] Keys;
            public List<Sprite> Sprites;
            public List<Vector3> Points;

            public AnimationFrame(params string[] keys)
            {
                this.Keys = keys;
                this.Sprites = new List<Sprite>();
                this.Points = new List<Vector3>();
            }
        }
    }
}

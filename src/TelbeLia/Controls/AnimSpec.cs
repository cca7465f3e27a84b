/*
 * Loads an image, often multi-frame, with optional sound, places it on a panel by location and
 * size ratios, and returns one scaled frame per request while the animation runs.
 * AnimSpecCollections groups specs, pushes a shared panel size into each, and starts, stops or
 * lists them under one lock. Within AnimSpec, a Create overload builds the object and
 * StartAnimation arms a one-shot pacing timer plus an optional delay timer. The AnimationImage
 * getter recomputes ImageRect from the panel size before GetNextAnimation returns a frame. Frames
 * come from a per-rectangle cache or are scaled one at a time from the original and then cycled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using TelbeLia.Utilities;
using TelbeLia.Files;
using System.Timers;
using System.IO;

namespace TelbeLia.Controls
{
    /// <summary>
    /// Specs added here all receive the collection's panel size, and the collection's own
    /// IsAnimating flag follows the last StartAnimations or StopAnimations call.
    /// </summary>
    internal class AnimSpecCollections
    {
        protected Object m_LockerObject = new Object();
        /// <summary>
        /// Exposed so that outside code iterating or changing the list can take the same lock as
        /// AddAnimation, StartAnimations, StopAnimations and GetCurrentAnimations.
        /// </summary>
        public Object LockerObject
        {
            get { return m_LockerObject; }
        }

        protected Size m_PanelSize = Size.Empty;
        public Size PanelSize
        {
            get { return m_PanelSize; }
            // Each non-null spec gets the new size through CustomPanelSize, whose setter
            // recomputes that spec's ImageRect only when the size actually differs.
            set
            {
                m_PanelSize = value;
                lock (LockerObject)
                {
                    for (int i = 0; i < m_AnimSpecList.Count; i++)
                    {
                        if (m_AnimSpecList[i] != null)
                            m_AnimSpecList[i].CustomPanelSize = value;
                    }
                }
            }
        }

        protected bool m_IsAnimating = false;
        public bool IsAnimating
        {
            // False for an empty collection even after StartAnimations, so GetCurrentAnimations
            // then returns an empty array.
            get { return m_IsAnimating && !IsEmpty; }
        }

        public bool IsEmpty
        {
            get { return m_AnimSpecList.Count == 0; }
        }

        protected List<AnimSpec> m_AnimSpecList = new List<AnimSpec>();
        public void AddAnimation(AnimSpec animation)
        {
            if (animation == null)
                return;
            // The current panel size is stamped on the spec before it joins the list, so its
            // ImageRect is based on this collection's panel. A null spec is ignored.
            animation.CustomPanelSize = m_PanelSize;
            lock (LockerObject)
            {
                m_AnimSpecList.Add(animation);
            }
        }

        public void StopAnimations()
        {
            // The flag is cleared before the specs stop, so GetCurrentAnimations returns empty
            // during the stop; StartAnimations sets the flag only after every spec has started.
            m_IsAnimating = false;
            lock (LockerObject)
            {
                for (int i = 0; i < m_AnimSpecList.Count; i++)
                {
                    m_AnimSpecList[i].StopAnimation();
                }
            }
        }

        public void StartAnimations()
        {
            lock (LockerObject)
            {
                for (int i = 0; i < m_AnimSpecList.Count; i++)
                {
                    m_AnimSpecList[i].StartAnimation();
                }
            }
            m_IsAnimating = true;
        }

        public void ClearAnimations()
        {
            StopAnimations();
            lock (LockerObject)
            {
                m_AnimSpecList.Clear();
            }
        }

        /// <summary>Get only animation that are playing</summary>
        public AnimSpec[] GetCurrentAnimations()
        {
            List<AnimSpec> currSpecList = new List<AnimSpec>();
            // Each spec's own IsAnimating is still checked below, so a spec still waiting out its
            // start delay is left out.
            if (!IsAnimating)
                return currSpecList.ToArray();
            lock (LockerObject)
            {
                for (int i = 0; i < m_AnimSpecList.Count; i++)
                {
                    if (m_AnimSpecList[i].IsAnimating)
                        currSpecList.Add(m_AnimSpecList[i]);
                }
            }
            return currSpecList.ToArray();
        }
    }
    /// <summary>
    /// Each instance owns one source image, its sound, its placement ratios and its frame caches.
    /// Instances are made only through the static Create overloads, because the constructor is
    /// private.
    /// </summary>
    public class AnimSpec
    {
        #region Different Consts To Handle With Animation File Name Parsing
        static string ANIM_FILE = "File_Name";
        static string ANIM_SIZE_RATIO = "Size_Ratio";
        static string ANIM_LOCATION_RATIO = "Location_Ratio";
        #endregion
        
        /// <summary>
        /// Fallback panel size shared by all instances, used whenever an instance's CustomPanelSize
        /// is Size.Empty. Assigning Size.Empty restores 20x20.
        /// </summary>
        private static Size m_PanelSize = new Size(20, 20);
        public static Size PanelSize
        {
            get { return m_PanelSize; }
            set
            {
                if (value == Size.Empty)
                    value = new Size(20, 20);
                m_PanelSize = value;
            }
        }

        /// <summary>
        /// Stored in milliseconds but exposed in whole seconds: setting 3 stores 3000, and reading
        /// it back returns 3000 / 1000 = 3.
        /// </summary>
        protected int m_AnimationStartDelay = 0;
        public int AnimationStartDelay
        {
            get
            {
                if (m_AnimationStartDelay == 0)
                    return 0;
                else
                    return m_AnimationStartDelay / 1000;
            }
            set
            {
                if (value != 0)
                    m_AnimationStartDelay = value * 1000;
                else
                    m_AnimationStartDelay = 0;
            }
        }

        /// <summary>
        /// Same seconds-to-milliseconds conversion as the start delay. StartAnimation uses it as
        /// the timer interval when no start delay is set.
        /// </summary>
        protected int m_AnimationEndDelay = 0;
        public int AnimationEndDelay
        {
            get
            {
                if (m_AnimationEndDelay == 0)
                    return 0;
                else
                    return m_AnimationEndDelay / 1000;
            }
            set
            {
                if (value != 0)
                    m_AnimationEndDelay = value * 1000;
                else
                    m_AnimationEndDelay = 0;
            }
        }

        protected bool m_AnimationAutoReset = false;
        public bool AnimationAutoReset
        {
            get { return m_AnimationAutoReset; }
            set { m_AnimationAutoReset = value; }

        }

        protected string m_AnimationFileName = String.Empty;
        public string AnimationFileName
        {
            get
            {
                return m_AnimationFileName;
            }
        }

        /// <summary>
        /// True only when the last Play call reported success. It blocks replaying on repeated
        /// starts and is reset whenever StopAnimation runs.
        /// </summary>
        protected bool m_SoundPlayed = false;
        protected SoundPlayerEx m_Sound = null;
        public SoundPlayerEx Sound
        {
            get
            {
                return m_Sound;
            }
            set
            {
                m_Sound = value;
            }
        }

        protected Bitmap m_OriginalAnimationImage = null;
        public Bitmap OriginalAnimationImage
        {
            get 
            {
                return m_OriginalAnimationImage;
            }
        }

        /// <summary>
        /// The image returned again while the pacing timer runs: either a plain rescale of the
        /// original or, after a frame advance, that frame. m_LastScaledImageSize records which size
        /// it matches.
        /// </summary>
        private Bitmap m_ScaledPlainAnimationImage = null;
        private Size m_LastScaledImageSize = Size.Empty;
       
        protected bool m_IsAnimating = false;
        public bool IsAnimating
        {
            get { return m_IsAnimating; }
        }

        protected bool m_IsLoadingAnimation = true;
        public bool IsLoadingAnimation
        {
            get { return m_IsLoadingAnimation; }
        }

        protected bool m_LoadAnimationToMemory = false;
        public bool LoadAnimationToMemory
        {
            get { return m_LoadAnimationToMemory; }
            set { m_LoadAnimationToMemory = value; }
        }

        public bool IsAnimationLoaded
        {
            get { return m_OriginalImageFrames != null && m_IsLoadingAnimation; }
        }

        protected Bitmap m_ClonedOriginalAnimatedImage = null;
		
        /// <summary>
        /// Unscaled frames filled by AnimBuildThreadFunc. BuildAnimatedFrames scales from these,
        /// and while they are null or empty the in-memory cache path yields nothing.
        /// </summary>
        protected List<Bitmap> m_OriginalImageFrames = null;
        /// <summary>Animated approach - Create scaled bitmap
		/// frames of animation</summary>
        protected List<Rectangle> m_AnimatedRectList = new List<Rectangle>();
        /// <summary>
        /// Three parallel lists matched by position: entry i holds a cached rectangle, the index of
        /// the next frame to show for it, and that rectangle's scaled frames.
        /// </summary>
        protected List<int> m_CurentAnimatedIndex = new List<int>();
        protected List<List<Bitmap>> m_AnimatedFrames = new List<List<Bitmap>>();

        /// <summary>
        /// One-shot delay timer, created by StartAnimation only when a start or end delay exists,
        /// and discarded by StopAnimation.
        /// </summary>
        protected Timer m_AnimTimer = null;

        public Bitmap AnimationImage
        {
            get
            {
                // Returns null while stopped. Otherwise ImageRect is recomputed from the current
                // panel size before each frame, so placement follows resizes, and any failure
                // while producing the frame yields null instead of an exception.
                if (m_OriginalAnimationImage == null)
                    return null;
                if (!m_IsAnimating)
                    return null;
                UpdateValues();
                Bitmap currImage = null;
                try
                {
                    currImage = GetNextAnimation();
                }
                catch (Exception err)
                {
                    String msg = err.Message;
                    currImage = null;
                }
                return currImage;
            }
        }

        private Rectangle m_ImageRect = new Rectangle(Point.Empty, new Size(50,50));
        public Rectangle ImageRect
        {
            get
            {
                return m_ImageRect;
            }
            set
            {
                m_ImageRect = value;
            }
        }

        protected Point m_LocationRatio = Point.Empty;
		/// <summary>Where to draw image according to isze of visual panel.
		/// The value is ratio in [0 - 100, 0 - 1000...] scale</summary>
        public Point LocationRatio
        {
            get
            {
                return m_LocationRatio;
            }
            set
            {
                m_LocationRatio = value;
                // Recomputes ImageRect at once, so the new placement applies to the next frame.
                UpdateValues();
            }
        }

        protected int m_SizeRatio = 100;
		/// <summary>the size of animated bitmap.
		/// The value is ratio in [0 - 100, 0 - 1000...] scale</summary>
        public int SizeRatio
        {
            get { return m_SizeRatio; }
            set
            {
                // Ratios below 1 become 1, so the image size is never computed from a zero or
                // negative ratio.
                if (value < 1)
                    value = 1;
                m_SizeRatio = value;
                UpdateValues();
            }
        }

        protected Size m_CustomPanelSize = Size.Empty;
        public Size CustomPanelSize
        {
            get { return m_CustomPanelSize; }
            set
            {
                // Equal sizes return early, which skips the recomputation when a collection pushes
                // the same panel size again.
                if (m_CustomPanelSize == value)
                    return;
                m_CustomPanelSize = value;
                UpdateValues();
            }
        }

        protected System.Threading.Thread m_AnimBuildThread = null;
        protected Object m_Locker = new Object();

        protected int m_AnimationStartInterval = 0;
		/// <summary>Interval of animation starting
		/// from the beging of form paration showing</summary>
        public int AnimationStartInterval
        {
            get { return m_AnimationStartInterval; }
            set { m_AnimationStartInterval = value; }
        }

        protected int m_AnimationInterval = 100;
		/// <summary>Animetion internal - for measuring frames showing.</summary>
        public int AnimationInterval
        {
            get { return m_AnimationInterval; }
            set {
                // The value passes through CalcUtil.ValidateValue with 2000 as its second
                // argument, and a result of 0 is then turned into 1.
                m_AnimationInterval =
                    (int)CalcUtil.ValidateValue((float)value, 2000f);//in msc
                if(m_AnimationInterval == 0)
                    m_AnimationInterval = 1;
            }
        }

        private int m_NumOfFrames = 0;

        /// <summary>Animetion internal for timer control on image.</summary>
        protected Timer m_Timer = new Timer(100);
        /// <summary>
        /// This timer paces frames: GetNextAnimation advances only after the interval elapses.
        /// System.Timers.Timer throws when given an interval of zero or less.
        /// </summary>
        public int ImageAnimationInterval
        {
            get { return (int)m_Timer.Interval; }
            set { m_Timer.Interval = value; }
        }

        /// <summary>
        /// Chooses between scaling the image's own size to fit the panel and scaling the panel
        /// itself by SizeRatio in both dimensions; see UpdateValues.
        /// </summary>
        protected bool m_KeepImageProportion = true;
        public bool KeepImageProportion
        {
            get { return m_KeepImageProportion; }
            set { m_KeepImageProportion = value; }
        }

        protected List<Bitmap> m_CurrentAnimationFrames =
            new List<Bitmap>();
        protected int m_CurrentAnimationIndex = 0;

        private AnimSpec() { }
        /// <summary>
        /// On finalization, aborts the frame-extraction thread if it is still running. Any
        /// exception from the abort is swallowed.
        /// </summary>
        ~AnimSpec()
        {
            if (m_AnimBuildThread != null)
            {
                try
                {
                    if (m_AnimBuildThread.IsAlive)
                        m_AnimBuildThread.Abort();
                }
                catch (Exception err)
                {
                    String msg = err.Message;                
                }
                m_AnimBuildThread = null;
            }
        }
        public static AnimSpec Create(MultiCfgiListData Data, String DefaultFolder, String AnimFolder)
        {

            return null;
        }
        public static AnimSpec Create(String AnimFileName,
            Point LocationRatio, int SizeRatio)
        {
            return Create(AnimFileName, String.Empty, LocationRatio, SizeRatio, 0, 0, true);
        }
        public static AnimSpec Create(String AnimFileName, String AnimSound,
            Point LocationRatio, int SizeRatio, int StartDelay, int EndDelay, bool AutoReset)
        {
            Bitmap AnimImage = null;
            // An empty file name skips the image, so a sound-only spec can be created. A file that
            // fails to load makes the whole call return null, even when a sound was given.
            if (AnimFileName != String.Empty)
            {
                try
                {
                    AnimImage = new Bitmap(AnimFileName);
                }
                catch (Exception err)
                {
                    String msg = err.Message;
                    return null;
                }
            }
            SoundPlayerEx Sound = SoundPlayerEx.Create(AnimSound);
            AnimSpec retSpec =
                Create(AnimImage, Sound, LocationRatio, SizeRatio, StartDelay, EndDelay, AutoReset);
            // The file name is recorded only when a spec was created, so AnimationFileName stays
            // empty for specs built directly from a Bitmap.
            if(retSpec != null)
                retSpec.m_AnimationFileName = AnimFileName;
            return retSpec;
        }

        public static AnimSpec Create(Bitmap AnimImage,
            Point LocationRatio, int SizeRatio)
        {
            return Create(AnimImage, (SoundPlayerEx)null, LocationRatio, SizeRatio, 0, 0, true);
        }

        public static AnimSpec Create(Bitmap AnimImage, SoundPlayerEx SoundPlayer,
            Point LocationRatio, int SizeRatio, int StartDelay, int EndDelay, bool AutoReset)
        {
            // A spec needs at least an image or a sound; with neither there is nothing to play.
            if (AnimImage == null && SoundPlayer ==  null)
                return null;
            AnimSpec animSpec = new AnimSpec();
            animSpec.m_OriginalAnimationImage = AnimImage;
            // Registering the image with ImageAnimator lets ImageAnimator.UpdateFrames in
            // GetNextMemorySaveFrame move it to later frames. Single-frame images are not
            // registered.
            if (ImageAnimator.CanAnimate(animSpec.m_OriginalAnimationImage))
                ImageAnimator.Animate(animSpec.m_OriginalAnimationImage, null);
            // These fields are written directly, so UpdateValues does not run here. ImageRect
            // keeps its 50x50 default until the first AnimationImage read recomputes it.
            animSpec.m_LocationRatio = LocationRatio;
            SizeRatio = CalcUtil.ValidateValue(SizeRatio);
            if (SizeRatio == 0)
                SizeRatio = 1;
            animSpec.m_SizeRatio = SizeRatio;
            // Assigned through the properties so that the values given in seconds are converted to
            // milliseconds.
            animSpec.AnimationStartDelay = StartDelay;
            animSpec.AnimationEndDelay = EndDelay;
            animSpec.AnimationAutoReset = AutoReset;
            animSpec.Sound =  SoundPlayer;
            // Frame bookkeeping is prepared only when there is an image. A sound-only spec never
            // yields frames, because AnimationImage returns null without an image.
            if (animSpec.m_OriginalAnimationImage != null)
            {
                animSpec.BuildOriginalAnimatedFrames();
                animSpec.BuildMemorySaveLogics();
            }
            return animSpec;
        }

        public void StartAnimation()
        {
            // Arms the pacing timer for one interval. With AutoReset off, the timer disables
            // itself when the interval elapses, and GetNextAnimation reads that as the signal to
            // advance a frame.
            m_Timer.AutoReset = false;
            m_Timer.Enabled = true;
            // With no delays the spec animates at once, and the sound starts under the lock.
            if (m_AnimationStartDelay == 0 && m_AnimationEndDelay == 0)
            {
                lock (m_Locker)
                {                    
                    m_IsAnimating = true;
                    PlaySoundIfNeeded();
                }
            }
            else
            {
                // Stopping first discards any earlier delay timer and stops the sound, so a
                // restart does not leave the earlier delay timer running.
                StopAnimation();
                lock (m_Locker)
                {
                    m_AnimTimer = new Timer();
                    m_AnimTimer.AutoReset = false;
                    // With only an end delay, the animation starts now and the timer measures the
                    // end delay. With a start delay, the timer measures that instead and
                    // m_IsAnimating stays false, so AnimationImage returns null meanwhile. For
                    // example, StartDelay 2 gives a 2000 ms one-shot timer.
                    if (m_AnimationStartDelay == 0)
                    {
                        m_AnimTimer.Interval = m_AnimationEndDelay;
                        m_IsAnimating = true;
                    }
                    else
                    {
                        m_AnimTimer.Interval = m_AnimationStartDelay;
                    }
                    m_AnimTimer.Elapsed += new ElapsedEventHandler(OnAnimTimerElapsed);
                    m_AnimTimer.Start();
                }
            }
        }

        public void StopAnimation()
        {
            // The sound is stopped before the lock is taken, and m_SoundPlayed is cleared so the
            // next start can play it again.
            StopSoundIfNeeded();
            lock (m_Locker)
            {
                m_IsAnimating = false;
                if (m_AnimTimer != null)
                {
                    if (m_AnimTimer.Enabled)
                        m_AnimTimer.Stop();
                    m_AnimTimer = null;
                }
            }
            m_IsAnimating = false;
        }

        public Bitmap GetNextAnimation()
        {
            // While the pacing timer still runs, the previous image is returned again; it is
            // rescaled from the original only if ImageRect's size changed. For example, with a 100
            // ms interval and painting every 30 ms, about three paints reuse one image before the
            // next frame is taken.
            if (m_Timer.Enabled)
            {
                if (m_OriginalAnimationImage == null)
                    return null;
                if (m_LastScaledImageSize != m_ImageRect.Size)
                {
                    try
                    {
                        m_LastScaledImageSize = m_ImageRect.Size;
                        m_ScaledPlainAnimationImage =
                            new Bitmap(m_OriginalAnimationImage, 
                                m_ImageRect.Size);
                    }
                    catch (Exception err)
                    {
                        String msg = err.Message;                        
                    }
                }
                return m_ScaledPlainAnimationImage;
            }

            Bitmap currImage = null;
			/// memory shaving mode
            if (m_LoadAnimationToMemory)
            {
                // The cache key is the whole rectangle, position included, so moving the image
                // without resizing it still builds a new frame set. At most 10 sets are built;
                // after that, unmatched rectangles use the frame-by-frame path.
                int foundIndex = m_AnimatedRectList.IndexOf(m_ImageRect);
                if (foundIndex == -1)
                {
                    if (m_AnimatedRectList.Count < 10)
                    {
                        List<Bitmap> animatedFrames = BuildAnimatedFrames(m_ImageRect);
                        if (animatedFrames != null)
                        {
                            m_AnimatedFrames.Add(animatedFrames);
                            m_AnimatedRectList.Add(m_ImageRect);
                            m_CurentAnimatedIndex.Add(0);
                            foundIndex = m_AnimatedFrames.Count - 1;
                        }
                    }

                }
                if (foundIndex != -1)
                {
                    // Returns this set's current frame and advances that set's own index, wrapping
                    // to 0 after the last frame.
                    currImage = m_AnimatedFrames[foundIndex][m_CurentAnimatedIndex[foundIndex]];
                    if (m_CurentAnimatedIndex[foundIndex] == m_AnimatedFrames[foundIndex].Count - 1)
                        m_CurentAnimatedIndex[foundIndex] = 0;
                    else
                        m_CurentAnimatedIndex[foundIndex]++;
                }
            }
            // Also reached when in-memory caching is off, or when BuildAnimatedFrames returned
            // null because no frames were extracted.
            if (currImage == null)
            {
                currImage = GetNextMemorySaveFrame();
            }
            // The chosen frame becomes the image repeated while the re-armed timer runs. Its size
            // is recorded so the size check above does not immediately rescale it.
            m_ScaledPlainAnimationImage = currImage;
            m_LastScaledImageSize = ImageRect.Size;
            m_Timer.Enabled = true;
            return currImage;
        }

        protected void BuildOriginalAnimatedFrames()
        {
        }
        public int NumOfFrames
        {
            get { return m_NumOfFrames; }
        }

        /// <summary>
        /// Reads the frame count only while m_NumOfFrames is 0, from the first frame dimension,
        /// with a minimum of 1. Multi-frame images are rewound to frame 0, and the scaled-frame
        /// cache is emptied so it is rebuilt at the current size.
        /// </summary>
        private void BuildMemorySaveLogics()
        {
            if (m_OriginalAnimationImage == null)
                return;
            FrameDimension dimension = null;
            if (m_OriginalAnimationImage.FrameDimensionsList != null)
                if(m_OriginalAnimationImage.FrameDimensionsList.Length != 0)
                    dimension = new FrameDimension(m_OriginalAnimationImage.FrameDimensionsList[0]);
            if (m_NumOfFrames == 0)
            {
                if (dimension != null)
                    m_NumOfFrames = m_OriginalAnimationImage.GetFrameCount(dimension);
            }
            if (m_NumOfFrames < 1)
                m_NumOfFrames = 1;
            if (dimension != null && m_NumOfFrames > 1)
                m_OriginalAnimationImage.SelectActiveFrame(dimension, 0);
            for (int i = 0; i < m_CurrentAnimationFrames.Count; i++)
                m_CurrentAnimationFrames[i].Dispose();
            m_CurrentAnimationFrames.Clear();
            m_CurrentAnimationIndex = 0;
        }

        private Bitmap GetNextMemorySaveFrame()
        {
            Bitmap returnVal = null;
            // If ImageRect's size changed since the cache was filled, the cache is reset and
            // rebuilt at the new size. Checking only the first frame suffices because all cached
            // frames share one size.
            if (m_CurrentAnimationFrames.Count > 0)
                if(m_CurrentAnimationFrames[0].Size != m_ImageRect.Size)
                    BuildMemorySaveLogics();
            // Until one bitmap per frame is cached, each call scales whichever frame the original
            // currently shows and then lets ImageAnimator.UpdateFrames move it on. After that,
            // calls cycle the cache: with 3 frames, calls 1 to 3 build, then calls return indices
            // 0, 1, 2, 0 and so on.
            if (m_CurrentAnimationFrames.Count < m_NumOfFrames)
            {
                returnVal = new Bitmap(m_OriginalAnimationImage, m_ImageRect.Size);
                ImageAnimator.UpdateFrames(m_OriginalAnimationImage);
                if (returnVal != null)
                    m_CurrentAnimationFrames.Add(returnVal);
            }
            else
            {
                returnVal = m_CurrentAnimationFrames[m_CurrentAnimationIndex];
                if (m_CurrentAnimationIndex == m_CurrentAnimationFrames.Count - 1)
                    m_CurrentAnimationIndex = 0;
                else
                    m_CurrentAnimationIndex++;
            }
            return returnVal;
        }
        /// <summary>Thread function for extracting animated images</summary>
        protected void AnimBuildThreadFunc()
        {
            // Does nothing without a cloned image; otherwise it stores the extracted frames, which
            // may be an empty list.
            if (m_ClonedOriginalAnimatedImage == null)
                return;
            List<Bitmap> list = ExtractAnimatedFrames(m_ClonedOriginalAnimatedImage);
            if(list == null)
                m_OriginalImageFrames = new List<Bitmap>();
            else
                m_OriginalImageFrames = list;
        }

        private List<Bitmap> ExtractAnimatedFrames(Bitmap originalImage)
        {
            List<Bitmap> list = new List<Bitmap>();
            if (originalImage == null)
                return list;
            if (originalImage.FrameDimensionsList != null)
            {
                if (originalImage.FrameDimensionsList.Length > 0)
                {
                    try
                    {
                        FrameDimension frameDimension =
                            new FrameDimension(originalImage.FrameDimensionsList[0]);
                        // Overwrites m_NumOfFrames as a side effect, so the frame-by-frame path
                        // uses the same count. Each selected frame is copied into its own Bitmap,
                        // and if one fails, the frames copied so far are still returned.
                        m_NumOfFrames = originalImage.GetFrameCount(frameDimension);
                        for (int i = 0; i < m_NumOfFrames; i++)
                        {
                            originalImage.SelectActiveFrame(frameDimension, i);
                            Bitmap df = new Bitmap(originalImage);
                            list.Add(df);
                        }
                    }
                    catch (Exception err)
                    {
                        String msg = err.Message;
                    }
                }
            }
            return list;
        }

        public List<Bitmap> BuildAnimatedFrames(Rectangle rect)
        {
            if (m_OriginalImageFrames == null)
                BuildOriginalAnimatedFrames();
            // Returns null when no unscaled frames exist, which sends GetNextAnimation to the
            // frame-by-frame path. Otherwise every frame is scaled to the rectangle's size, and
            // its position is ignored.
            if (m_OriginalImageFrames == null || m_OriginalImageFrames.Count == 0)
                return null;
            List<Bitmap> list = new List<Bitmap>();
            for (int i = 0; i < m_OriginalImageFrames.Count; i++)
            {
                list.Add(new Bitmap(m_OriginalImageFrames[i], rect.Size));
            }
            return list;
        }

        private void UpdateValues()
        {            
            if (m_CustomPanelSize != Size.Empty)
                UpdateValues(m_CustomPanelSize);
            else
                UpdateValues(PanelSize);
        }
        private void UpdateValues(Size panelSize)
        {
            if (m_OriginalAnimationImage == null)
                return;
            Size imageSize = Size.Empty;
            imageSize = m_OriginalAnimationImage.Size;
            // Proportional mode derives the size from the image's own dimensions, the panel and
            // SizeRatio through CalcUtil.CalculateFitToScreenSizeRatio. The other mode derives it
            // from the panel and SizeRatio alone, so the image's shape is ignored.
            if (m_KeepImageProportion)
            {
                imageSize =
                    CalcUtil.CalculateFitToScreenSizeRatio(imageSize, panelSize, m_SizeRatio);
            }
            else
            {
                imageSize =
                    CalcUtil.CalculateSizeRatio(panelSize, new Size(m_SizeRatio, m_SizeRatio));
            }

            // The top-left corner comes from LocationRatio, the computed image size and the panel.
            // The result replaces the ImageRect used by both frame paths.
            Point insertionPoint = CalcUtil.CalculateAbsoluteInsertionPoint(imageSize, panelSize, m_LocationRatio);
            m_ImageRect = new Rectangle(insertionPoint,
                imageSize);
        }

        private void OnAnimTimerElapsed(object sender, ElapsedEventArgs e)
        {

        }

        private void PlaySoundIfNeeded()
        {
            if (m_Sound != null)
            {
                // Plays only if no successful play is recorded. A failed Play leaves the flag
                // false, so a later start tries again.
                if (!m_SoundPlayed)
                {
                     m_SoundPlayed = m_Sound.Play();
                }
            }
        }

        private void StopSoundIfNeeded()
        {
            if (m_Sound != null)
            {
                if (m_SoundPlayed)
                {
                    m_Sound.Stop();
                }
            }
            m_SoundPlayed = false;
        }
    }
}

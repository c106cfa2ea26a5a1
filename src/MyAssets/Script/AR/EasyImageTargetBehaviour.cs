using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using OBVOLIX.FenraRa.GameData;
using LitJson;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace EasyAR
{
    /// <summary>
    /// 识别图对应的播放内容
    /// </summary>
    public class EasyImageTargetBehaviour : ImageTargetBehaviour
    {
        #region -----参数-----
        /// <summary>
        /// Index into m_pcMovieList of the last clip played in sequence mode; it starts at -1 so
        /// the first tap selects index 0, and OnTargetFound sets it back to -1.
        /// </summary>
        private int m_n32CurMovieNumber = -1; //当前点击播放次数
        /// <summary>
        /// Index into m_pcButtonList of the last voice played in order; -1 makes the next PlayVoice
        /// pick index 0.
        /// </summary>
        private int m_n32CurMusicNumber = -1; //当前语音播放次数
        private CTargetInfo m_pcTargetInfo = null;   //目标信息类
        /// <summary>
        /// Root of the instantiated prefab; null until loading completes and again after
        /// ClearMemory, which is why most methods test it first.
        /// </summary>
        private Transform m_pcTransform = null;       //当前创建的目标
        private Transform m_pcModel = null;           //当前创建的目标上面预制的模型
        private Transform m_pcButton = null;          //当前创建的目标上语音空物体
        private Transform m_pcMusic = null;           //当前创建的目标上语音空物体
        private Transform m_pcEffect = null;          //当前创建的目标上特效空物体
        private Transform m_pcInitMusic = null;       //初始播放语音上的声音
        private Transform m_pcInitEffect = null;      //初始播放语音上的五环
        /// <summary>
        /// Animation component on the Model_0 or Model_1 root; PlayMovie does nothing while it is
        /// null.
        /// </summary>
        private Animation m_pcAnimation = null;       //当前创建的目标上动画组件
        private List<Transform> m_pcButtonList;       //当前创建的目标上语音列表
        /// <summary>
        /// Click sounds keyed by the name of the clip they accompany, filled from the Music/Click
        /// children.
        /// </summary>
        private Dictionary<string, Transform> m_pcClickDic;                    //当前创建的目标上点击语音列表
        private List<string> m_pcMovieList;           //当前创建的目标上动画片段列表
        private List<Transform> m_pcEffectList;       //当前创建的目标上特效列表
        private List<Transform> m_pcUVMovie;          //UV贴图动画列表
        /// <summary>
        /// Sound object switched off by the next PlayMovie or PlayVoice; CheckPlayVideo also waits
        /// while it is playing.
        /// </summary>
        private Transform m_pcLastMusic = null;       //上一个播放的音频
        private Transform m_pcLastEffect = null;      //上一个播放的五环
        
        //UV动画相关
        private Dictionary<Transform, Vector3> m_pcEffectOriScale; //特效原始大小
        /// <summary>
        /// True until PlayMovie runs once; HideObjects sets it back so the next Init playback uses
        /// the full first-play sound set.
        /// </summary>
        private bool m_bFirstPlay = true;//是否为第一次开启
        /// <summary>
        /// Scale multiplier applied to m_VecOriScale and to the recorded particle scales; reset to
        /// 1 on each re-find, and SetModelSize keeps it within 0.5–5.
        /// </summary>
        private float m_fMultiple = 1.0f;//模型倍数

        /// <summary>
        /// True when the prefab has Model_0: taps step through the clips in order. False for
        /// Model_1: a tap plays the clip named after the hit object, and CheckPlayVideo returns the
        /// model to Init afterwards.
        /// </summary>
        private bool m_bMovieSequence;
        /// <summary>
        /// True when the sound root has Button_0 (voices in order); false for Button_1 (random
        /// voice).
        /// </summary>
        private bool m_bMusicSequence;
        private RaycastHit hit;                       //点击到的盒子
        /// <summary>
        /// Seconds since the last PlayMovie, counted only while CheckPlayVideo waits to replay
        /// Init.
        /// </summary>
        private float m_fTimer = 0f;                  //计时器
        private Vector3 m_VecOriScale;                 //最初的缩放大小
        private Vector3 m_VecOriRotation;                //最初的旋转角度
        private Vector2 touchfirst = Vector2.zero;     // 手指移动后的坐标点
        private Vector2 touchsecond = Vector2.zero;    // 手指移动后的坐标点
        /// <summary>
        /// Local position given to the camera's Cube while the image is lost, taken from the
        /// prefab's Position child.
        /// </summary>
        private Vector3 m_CubePosition;
        /// <summary>
        /// Child of the main camera that holds the model while its image is not tracked.
        /// </summary>
        private Transform m_pcCube;
        private GraphicRaycaster m_pcGraphicRaycaster;//获取射线穿透的UI

        private EasyImageTrackerBehaviour m_pcImageTracker;//EasyAR图像识别
        private string m_pszRecognitionPictureName;   //识别图名称
        private string m_pszTargetName;               //目标名称
        /// <summary>
        /// Set by OnTargetLoad; it stops CheckLoadTarget from loading this target into the tracker
        /// again.
        /// </summary>
        private bool m_bTargetLoaded = false;         //是否加载
        /// <summary>
        /// 是否显示
        /// </summary>
        private bool m_bBeFound = false;
        /// <summary>
        /// 模型是否可旋转
        /// </summary>
        private bool m_bLockRotate = false;
        /// <summary>
        /// 是否点击屏幕生效
        /// </summary>
        private bool m_IsOnClick;
        /// <summary>
        /// 触碰到具体物体
        /// </summary>
        private bool m_IsOnObject;
        /// <summary>
        /// 触碰到滑动条
        /// </summary>
        private bool m_bIsOnSlider;
        private bool m_bIsLoad = false;               //模型加载
        /// <summary>
        /// Together with m_bIsLoad this gives three states: never loaded (true, false), loading
        /// (false, false) and loaded (false, true).
        /// </summary>
        private bool m_bIsFirstFound = true;          //是否为第一次识别
        private bool m_bIsChangeView = false;         //是否变换视角
        private bool m_bLostTarget = false;           //是否丢失识别图
        /// <summary>
        /// 请求WWW
        /// </summary>
        private WWW m_pcWWW;
        //Position differences
        private Vector3 _vec3TargetScreenSpace; // Store screen position(X,Y) and the distance (Z)
        private Vector3 _vec3TargetWorldSpace; // Store world position
        private Vector3 _vec3MouseScreenSpace; // Store X, Y
        private Vector3 _vec3Offset; // Store offset
        private Touch oldTouch1; // 上次触摸点1(手指1)
        private Touch oldTouch2; // 上次触摸点2(手指2)
        #endregion

        #region -----Unity回调-----
        /// <summary>
        /// Subscribes to the base tracker events first. m_bTargetLoaded starts false so that
        /// CheckLoadTarget, called from Start, loads the target.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            base.TargetFound += OnTargetFound;
            base.TargetLost += OnTargetLost;
            base.TargetLoad += OnTargetLoad;
            base.TargetUnload += OnTargetUnload;
            m_bTargetLoaded = false;
        }
        protected override void Start()
        {
            base.Start();
            // Scene objects are found by fixed names: the tracker under the EasyAR object, the
            // Cube under the main camera, and the GraphicRaycaster on ASUIRoot. The lists are
            // created here and only cleared in Init, so Init depends on Start having run.
            m_pcImageTracker = GameObject.Find("EasyAR").transform.FindChild("ImageTracker").GetComponent<EasyImageTrackerBehaviour>();
            Bind(m_pcImageTracker);
            m_pcCube = Camera.main.transform.FindChild("Cube");
            m_pcButtonList = new List<Transform>();
            m_pcClickDic = new Dictionary<string, Transform>();
            m_pcMovieList = new List<string>();
            m_pcEffectList = new List<Transform>();
            m_pcUVMovie = new List<Transform>();
            m_pcEffectOriScale = new Dictionary<Transform, Vector3>();
            m_pcGraphicRaycaster = GameObject.Find("ASUIRoot").GetComponent<GraphicRaycaster>();
            // Runs last so the tracker reference found above is available for binding and loading.
            CheckLoadTarget();
        }
        /// <summary>
        /// 获取本地ImageTarget信息数组
        /// </summary>
        public CTargetInfo TargetInfo
        {
            // Must be assigned before this target is found or destroyed: loading, ClearMemory and
            // OnDestroy read Id, and the WWW path uses ChannelId and AssetBundleName.
            get { return m_pcTargetInfo; }
            set { m_pcTargetInfo = value; }
        }
        /// <summary>
        /// 判断能否播放动画和语音
        /// </summary>
        private void Update()
        {
            // Nothing runs until a model has been instantiated, and only while it counts as found
            // and still exists after ClearMemory.
            if (!m_bIsLoad) { return; }
            if(!m_bBeFound) { return; }
            if(m_pcTransform == null) { return; }
            CheckPlayVideo();
            CheckInput();
        }
        /// <summary>
        /// 检查能否播放视频
        /// </summary>
        private void CheckPlayVideo()
        {
            // Acts only in non-sequence (Model_1) mode. After the current clip ends, the model
            // returns to Init once any click or voice sound and the init sound have stopped and a
            // further second has passed.
            if (!m_bMovieSequence && null != m_pcAnimation && !m_pcAnimation.isPlaying)
            {
                // A click or button sound that is still playing delays the replay. The init sound
                // is tested separately below because its AudioSources sit on the children of
                // m_pcInitMusic.
                if (null != m_pcLastMusic && m_pcLastMusic != m_pcInitMusic &&
                    null != m_pcLastMusic.GetComponent<AudioSource>() && m_pcLastMusic.GetComponent<AudioSource>().isPlaying)
                {
                    return;
                }
                if (m_pcLastMusic == m_pcInitMusic && InitMusicIsPlaying()) 
                {
                    return;
                }
                // PlayMovie sets m_fTimer to 0, so this counts idle seconds; at 60 frames per
                // second about 60 frames of 0.0167 pass before Init replays. A negative value
                // replays at once.
                if (m_fTimer >= 1 || m_fTimer < 0)
                {
                    PlayMovie("Init");
                }
                else
                {
                    m_fTimer += Time.deltaTime;
                }
            }
        }
        /// <summary>
        /// 检查Loader
        /// </summary>
        private void CheckLoader()
        {
            // Loads this target into the tracker again when the base class's Loaders collection is
            // empty.
            if(Loaders.Count == 0)
            {
                m_pcImageTracker.LoadImageTargetBehaviour(this);
            }
        }
        /// <summary>
        /// 检查触摸输入，实现对模型的控制（修改对模型的控制）
        /// </summary>
        private void CheckInput()
        {
            //没有放大操作
            if (Input.touchCount <= 1) { return; }
            // Runs only with two or more touches and uses the first two. Touch 0 drives dragging,
            // and the change in distance between the two touches chooses drag or pinch.
            Touch _touch0 = Input.GetTouch(0);
            Touch _touch1 = Input.GetTouch(1);
            //开始操作
            if (_touch1.phase == TouchPhase.Began)
            {
                //获取识别成功后模型的位置
                _vec3TargetScreenSpace = Camera.main.WorldToScreenPoint(m_pcTransform.position);
                // When the second finger begins, the model's screen depth is kept in z so that
                // later finger positions convert to world points at that depth. _vec3Offset keeps
                // the model's position relative to finger 0, so it does not snap its centre under
                // the finger.
                _vec3MouseScreenSpace = new Vector3(_touch0.position.x, _touch0.position.y, _vec3TargetScreenSpace.z);
                _vec3Offset = m_pcTransform.position - Camera.main.ScreenToWorldPoint(_vec3MouseScreenSpace);
                // The old touches are written only here, so later frames compare against the
                // finger spacing at the moment the gesture began.
                oldTouch2 = _touch1;
                oldTouch1 = _touch0;
                return;
            }
            //获取上次触摸两点的距离
            float _lenOld = Vector2.Distance(oldTouch1.position, oldTouch2.position);
            //获取当前触摸两点的距离
            float _len = Vector2.Distance(_touch0.position, _touch1.position);
            //_len - _lenOld > 0表示放大， < 0表示缩小
            //当移动的偏移量大于100时代表缩放，否则代表移动
            float _offset = _len - _lenOld;
            // Example: fingers 300 px apart at the start and 350 px now give an offset of 50, so
            // the model follows finger 0; at 450 px the offset is 150 and the model is scaled
            // instead.
            if (Math.Abs(_offset) <= 100)
            {
                _vec3MouseScreenSpace = new Vector3(_touch0.position.x, _touch0.position.y, _vec3TargetScreenSpace.z);
                _vec3TargetWorldSpace = Camera.main.ScreenToWorldPoint(_vec3MouseScreenSpace) + _vec3Offset;
                m_pcTransform.position = _vec3TargetWorldSpace;
            }
            else
            {
                // The pixel change becomes a multiplier step that is applied every frame: 150 px
                // adds 0.015 and -200 px subtracts 0.02, with SetModelSize clamping the total to
                // 0.5–5.
                float _alpha = _offset / 10000.0f;
                SetModelSize(_alpha);
            }
         }
        /// <summary>
        /// 获取GUI界面的鼠标点击屏幕物体（更改--旋转效果）
        /// </summary>
        private void OnGUI()
        {
            // Handles single-pointer input through IMGUI events, which on touch devices come from
            // the emulated mouse; gestures with two or more touches are left to CheckInput.
            if (m_pcTransform == null) { return; }
            if (m_bBeFound && Input.touchCount <= 1)
            {
                //按下屏幕
                if (Event.current.type == EventType.MouseDown)
                {
                    // touchfirst is in GUI coordinates and the ray uses Input.mousePosition;
                    // rotation uses only x differences between GUI positions, and x runs the same
                    // way in both systems.
                    touchfirst = Event.current.mousePosition;
                    Ray touchRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                    if(Physics.Raycast(touchRay, out hit, 10000f))
                    {
                        // Records whether the press hit any collider within 10000 units.
                        m_IsOnObject = true;
                    }
                    else
                    {
                        m_IsOnObject = false;
                    }
                    // A press counts as a tap until a drag event arrives.
                    m_IsOnClick = true;
                }
                //移动屏幕
                if (Event.current.type == EventType.MouseDrag)
                {
                    // Any drag cancels the pending tap, so releasing after a drag plays nothing.
                    m_IsOnClick = false;
                    touchsecond = Event.current.mousePosition;
                    if (!m_bLockRotate && !m_bIsOnSlider)
                    {
                        if (touchsecond.x < touchfirst.x)
                        {
                            // The x change becomes degrees about local Y: dragging from x=200 to
                            // x=180 rotates by +20, and from 180 to 200 by -20. Both branches use
                            // the same formula, and equal x values give no rotation.
                            m_pcTransform.Rotate(0, touchfirst.x - touchsecond.x, 0);
                        }
                        if (touchsecond.x > touchfirst.x)
                        {
                            m_pcTransform.Rotate(0, touchfirst.x - touchsecond.x, 0);
                        }
                    }
                    // Moving the reference point on each event makes every rotation step
                    // incremental instead of measured from the press point.
                    touchfirst = touchsecond;
                }
                //抬起屏幕
                if (Event.current.type == EventType.MouseUp)
                {
                    // The slider flag set by OnSliderValueChanged lasts until this release, which
                    // blocks rotation for the rest of that gesture.
                    m_bIsOnSlider = false;
                    // Releases over a UI element are ignored: on touch the finger id of touch 0 is
                    // tested, otherwise the mouse pointer. This early return leaves m_IsOnClick
                    // unchanged.
                    if (Input.touchCount > 0 ? EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) : EventSystem.current.IsPointerOverGameObject())
                    {
                        return;
                    }
                    if(m_IsOnClick)
                    {
                        // Without clips other than Init there is nothing for a tap to play.
                        if (m_pcMovieList == null || m_pcMovieList.Count <= 0)
                        {
                            return;
                        }
                        Ray touchRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                        // A second raycast is made on release, so the tap must also end on a
                        // collider; Init gives every node under the model a MeshCollider.
                        if (Physics.Raycast(touchRay, out hit, 10000f))
                        {
                            if (!m_bMovieSequence)
                            {
                                // Plays the clip whose name equals the name of the hit object;
                                // PlayMovie uses the same name to choose the click sound and
                                // effect.
                                PlayMovie(hit.collider.transform.name);
                            }
                            else
                            {
                                // Cycles through the clip list: with three clips the index runs
                                // -1, 0, 1, 2, 0 and so on, starting again from -1 after each
                                // OnTargetFound.
                                if (m_n32CurMovieNumber + 1 >= m_pcMovieList.Count)
                                {
                                    m_n32CurMovieNumber = 0;
                                }
                                else
                                {
                                    m_n32CurMovieNumber++;
                                }
                                PlayMovie(m_pcMovieList[m_n32CurMovieNumber]);
                            }
                        }
                    }
                    m_IsOnClick = false;
                }
            }
        }
        /// <summary>
        /// 判断射线是否射中UI
        /// </summary>
        /// <returns></returns>
        private bool IsPointerOverUIObject()
        {
            // Raycasts the ASUIRoot canvas at touch 0 and reports whether any UI graphic lies
            // under it. Touch 0 is read directly, so a touch must be active.
            PointerEventData eventData = new PointerEventData(EventSystem.current);   //新建一个点击事件 
            eventData.position = Input.GetTouch(0).position;    //点击事件的位置为鼠标focus的位置 
            List<RaycastResult> list = new List<RaycastResult>();   //新建一个射线检测到的对象组
            m_pcGraphicRaycaster.Raycast(eventData, list);           //检测
            return list.Count > 0 ;       //如果事件系统检测到，返回
        }
        /// <summary>
        /// 添加监听
        /// </summary>
        private void OnEnable()
        {
            // Each listener added here has a matching removal in OnDisable with the same generic
            // signature. While the behaviour is disabled it ignores every broadcast, including
            // ClearMemory and TargetFound from other targets.
            CGameEvent.AddListener(EGameEvent.eGameEvent_PlayVoice, PlayVoice);
            CGameEvent.AddListener(EGameEvent.eGameEvent_ZoomTarget, ZoomTarget);
            CGameEvent.AddListener(EGameEvent.eGameEvent_ShrinkTarget, ShrinkTarget);
            CGameEvent.AddListener<UInt32, AssetBundle, Transform>(EGameEvent.eGameEvent_TargetFound, OtherTargetFound);
            CGameEvent.AddListener<bool>(EGameEvent.eGameEvent_ChangeView, ChangeView);
            CGameEvent.AddListener<UInt32>(EGameEvent.eGameEvent_ClearMemory, ClearMemory);
            CGameEvent.AddListener(EGameEvent.eGameEvent_Reset, Reset);
            CGameEvent.AddListener(EGameEvent.eGameEvent_ExitARSceen, ExitARSceen);
            CGameEvent.AddListener<float>(EGameEvent.eGameEvent_SetModelSize, SetModelSize);
            CGameEvent.AddListener<float>(EGameEvent.eGameEvent_RatateModel, RatateModel);
            CGameEvent.AddListener(EGameEvent.eGameEvent_OnSliderValueChanged, OnSliderValueChanged);
        }
        /// <summary>
        /// 移除监听
        /// </summary>
        private void OnDisable()
        {
            CGameEvent.RemoveListener(EGameEvent.eGameEvent_PlayVoice, PlayVoice);
            CGameEvent.RemoveListener(EGameEvent.eGameEvent_ZoomTarget, ZoomTarget);
            CGameEvent.RemoveListener(EGameEvent.eGameEvent_ShrinkTarget, ShrinkTarget);
            CGameEvent.RemoveListener<UInt32, AssetBundle, Transform>(EGameEvent.eGameEvent_TargetFound, OtherTargetFound);
            CGameEvent.RemoveListener<bool>(EGameEvent.eGameEvent_ChangeView, ChangeView);
            CGameEvent.RemoveListener<UInt32>(EGameEvent.eGameEvent_ClearMemory, ClearMemory);
            CGameEvent.RemoveListener(EGameEvent.eGameEvent_Reset, Reset);
            CGameEvent.RemoveListener(EGameEvent.eGameEvent_ExitARSceen, ExitARSceen);
            CGameEvent.RemoveListener<float>(EGameEvent.eGameEvent_SetModelSize, SetModelSize);
            CGameEvent.RemoveListener<float>(EGameEvent.eGameEvent_RatateModel, RatateModel);
            CGameEvent.RemoveListener(EGameEvent.eGameEvent_OnSliderValueChanged, OnSliderValueChanged);
        }
        /// <summary>
        /// 删除断开连接
        /// </summary>
        private void OnDestroy()
        {
            // Passes this target's own Id so the id check in ClearMemory passes, which releases
            // the model and, where possible, its AssetBundle.
            ClearMemory(TargetInfo.Id);
            Debug.Log("OnDestroy() was used");
        }

        /// <summary>
        /// 当前UI是否被触发
        /// </summary>
        private void OnSliderValueChanged()
        {
            // Set by the slider broadcast and cleared on the next MouseUp in OnGUI; while it is
            // set, drag rotation and RatateModel do nothing.
            m_bIsOnSlider = true;
        }
        #endregion
        #region -----自定义非MonoBehaviour内置回调-----
        /// <summary>
        /// 改变视角
        /// </summary>
        /// <param name="change"></param>
        private void ChangeView(bool change)
        {
            // The flag is stored even when no model is shown, so the next find, loss or load
            // applies the same view.
            m_bIsChangeView = change;
            if(m_bBeFound && m_pcTransform != null)
            {
                // Callers set the parent first because this branch reads parent.name. Under the
                // camera's Cube the rotation is absolute: 90 degrees about X, or none. Under the
                // image target it is relative to m_VecOriRotation (270, 0, 180); Vector3.left * 90
                // subtracts 90 from X, giving (180, 0, 180).
                if (m_pcTransform.parent.name == "Cube")
                {
                    if (m_bIsChangeView)
                    {
                        m_pcTransform.localRotation = Quaternion.Euler(Vector3.right * 90);
                    }
                    else
                    {
                        m_pcTransform.localRotation = Quaternion.Euler(Vector3.zero);
                    }
                }
                else
                {
                    if (m_bIsChangeView)
                    {
                        m_pcTransform.localRotation = Quaternion.Euler(m_VecOriRotation + Vector3.left * 90);
                    }
                    else
                    {
                        m_pcTransform.localRotation = Quaternion.Euler(m_VecOriRotation);
                    }
                }
            }
        }
        /// <summary>
        /// 其他识别图被找到
        /// 删除当前的模型
        /// </summary>
        /// <param name="tran"></param>
        private void OtherTargetFound(uint id, AssetBundle assb, Transform tran)
        {
            // Handles the TargetFound broadcast from any target, this one included. A null model,
            // sent by Reset and ExitARSceen, hides this model in all cases. Otherwise it is hidden
            // only if it is found and the announced model is a different one, so this target's own
            // broadcast leaves it visible.
            if(m_pcTransform == null) { return; }
            if (tran == null && m_pcTransform != null)
            {
                // Clearing m_bBeFound also stops Update and OnGUI from acting on the hidden model.
                m_bBeFound = false;
                HideObjects(m_pcTransform);
            }
            else
            {
                if (m_bBeFound && tran != m_pcTransform)
                {
                    m_bBeFound = false;
                    HideObjects(m_pcTransform);
                }
            }
        }
        #endregion
        #region -----自定义参数getter与setter-----
        /// <summary>
        /// 获取图像扫描器
        /// </summary>
        public EasyImageTrackerBehaviour ImageTracker
        {
            get { return m_pcImageTracker; }
            set { m_pcImageTracker = value; }
        }
        /// <summary>
        /// 获取识别图名称
        /// </summary>
        public string RecognitionPictureName
        {
            // Absolute file path of the recognition image, passed to SetupWithImage with
            // StorageType.Absolute; only CheckLoadTarget reads it, and that runs from Start.
            get { return m_pszRecognitionPictureName; }
            set { m_pszRecognitionPictureName = value; }
        }
        /// <summary>
        /// 获取名称
        /// </summary>
        public string TargetName
        {
            // Name given to the image target in SetupWithImage.
            get { return m_pszTargetName; }
            set
            {
                m_pszTargetName = value;
            }
        }
        #endregion
        #region -----自定义函数-----
        private void CheckLoadTarget()
        {
            //已被加载上
            if (m_bTargetLoaded)
            {
                return;
            }
            //更改目标加载参数
            if (null != m_pcImageTracker)
            {
                // With no image path, SetupWithImage is skipped and the target is still sized,
                // bound and loaded.
                if(null != m_pszRecognitionPictureName)
                    SetupWithImage(m_pszRecognitionPictureName, StorageType.Absolute, m_pszTargetName);//传入参数加载识别图
                Size = Vector2.one;
                Bind(m_pcImageTracker);
                // OnTargetLoad then sets m_bTargetLoaded, so later calls return early.
                m_pcImageTracker.LoadImageTargetBehaviour(this);
            }
        }
        /// <summary>
        /// 隐藏模型
        /// </summary>
        /// <param name="trans">要隐藏的工作</param>
        private void HideObjects(Transform trans)
        {
            if(trans == null) { return; }
            trans.gameObject.SetActive(false);
            // Resetting m_bFirstPlay makes the next Init playback activate all init sound children
            // instead of only Repeat.
            m_bFirstPlay = true;
        }
        /// <summary>
        /// 显示模型
        /// </summary>
        /// <param name="trans">要隐藏的工程</param>
        private void ShowObjects(Transform trans)
        {
            if (trans == null) { return; }
            // The object is activated before the Init clip starts, and every show restarts Init
            // even when the model was already visible.
            trans.gameObject.SetActive(true);
            //播放初始视频
            PlayMovie("Init");
        }
        /// <summary>
        /// 被找到的回调函数
        /// </summary>
        /// <param name="behaviour"></param>
        private void OnTargetFound(ImageTargetBaseBehaviour behaviour)
        {
            m_bBeFound = true;
            m_bLostTarget = false;
            // Not loaded on the first find starts loading. Not loaded after an earlier find means
            // a load is already in flight, so the call stops there. A loaded model continues below
            // and is presented again.
            if (!m_bIsLoad && m_bIsFirstFound)
            {
                InitGameObject();
                return;
            }
            if(!m_bIsFirstFound && !m_bIsLoad)
            {
                return;
            }
            // Registers this target as current and announces its model, which makes other found
            // targets hide their models through OtherTargetFound.
            CGLCtrl_GameLogic.Instance.CurTarget = this.transform.gameObject;
            CGameEvent.Broadcast<uint, AssetBundle, Transform>(EGameEvent.eGameEvent_TargetFound, TargetInfo.Id, null, m_pcTransform);
            // Brings the model back from the camera's Cube to the image target and restores its
            // original scale; m_fMultiple and the particle scales go back to 1 to match.
            m_pcTransform.SetParent(transform);
            m_pcTransform.localPosition = Vector3.zero;
            m_pcTransform.localScale = m_VecOriScale;
            m_fMultiple = 1;
            SetEffectSize(m_pcEffect);
            // Called after reparenting so the target-relative rotation branch is used.
            ChangeView(m_bIsChangeView);
            // Both counters restart at -1, so the next tap or voice request picks index 0.
            m_n32CurMovieNumber = -1;
            m_n32CurMusicNumber = -1;
            if (m_pcLastMusic != null) { m_pcLastMusic.gameObject.SetActive(false); }
            if (m_pcLastEffect != null) { m_pcLastEffect.gameObject.SetActive(false); }

            //a hidden model gets its Init from ShowObjects below, with its first-play sound
            if (m_pcModel != null && m_pcTransform.gameObject.activeSelf)
            {
                PlayMovie("Init");
            }
            // In the Coloring3D state the target is bound and loaded into the tracker again on
            // every find.
            if(CGLCtrl_GameLogic.Instance.CurGameState == EGameState.eGameState_Coloring3D)
            {
                Size = Vector2.one;
                Bind(m_pcImageTracker);
                m_pcImageTracker.LoadImageTargetBehaviour(this);
            }
            ShowObjects(m_pcTransform);
        }
        /// <summary>
        /// 被丢失的回调函数
        /// </summary>
        /// <param name="behaviour">ImageTargetBaseBehaviour</param>
        private void OnTargetLost(ImageTargetBaseBehaviour behaviour)
        {
            // Tells a load that is still in progress to parent the new model under the camera's
            // Cube.
            m_bLostTarget = true;
            if (m_pcTransform == null) { return; }
            // A loaded model keeps m_bBeFound true after the loss, so it stays interactive in
            // front of the camera. The flag is cleared only before loading finishes, which makes
            // the finished load create the model hidden.
            if (!m_bIsLoad)
            {
                m_bBeFound = false;
            }
            // The model moves under the Cube, which is placed at m_CubePosition (the prefab's
            // Position child, or 0, 0, 1.5), so it stays on screen at a fixed place.
            m_pcTransform.SetParent(m_pcCube);
            m_pcCube.localPosition = m_CubePosition;
            m_pcTransform.localPosition = Vector3.zero;
            // Checked again because the parent is now Cube, which selects the camera-relative
            // rotation.
            ChangeView(m_bIsChangeView);
            CGameEvent.Broadcast<Transform>(EGameEvent.eGameEvent_TargetLost, m_pcTransform);
        }
        /// <summary>
        /// 目标加载结束的回调函数
        /// </summary>
        /// <param name="behaviour">ImageTargetBaseBehaviour</param>
        /// <param name="tracker">ImageTrackerBaseBehaviour</param>
        /// <param name="status">bool</param>
        private void OnTargetLoad(ImageTargetBaseBehaviour behaviour, ImageTrackerBaseBehaviour tracker, bool status)
        {
            // Set on every load callback whatever the status, which stops CheckLoadTarget from
            // loading again.
            m_bTargetLoaded = true;
        }
        private void OnTargetUnload(ImageTargetBaseBehaviour behaviour, ImageTrackerBaseBehaviour tracker, bool status)
        {
        
        }
        /// <summary>
        /// 初始化控制元件
        /// </summary>
        private void Init()
        {
            // Indexes the newly instantiated prefab; a child named Lock turns off drag and slider
            // rotation.
            if(null == m_pcTransform.FindChild("Lock"))
            {
                m_bLockRotate = false;
            }
            else
            {
                m_bLockRotate = true;
            }
            // Model_0 selects sequential tap playback and Model_1 tap-by-name playback. With
            // neither, Init returns here, and the colliders, lists, music, effects, m_CubePosition
            // and m_VecOriScale keep earlier values or stay unset.
            m_pcModel = m_pcTransform.FindChild("Model_0");
            if (m_pcModel == null)
            {
                m_pcModel = m_pcTransform.FindChild("Model_1");
                if (m_pcModel != null)
                {
                    m_bMovieSequence = false;
                }
                else
                {
                    return;
                }
            }
            else
            {
                m_bMovieSequence = true;
            }
            //给模型添加碰撞体
            AddMeshCollider(m_pcModel);
            if(CGLCtrl_GameLogic.Instance.CurGameState == EGameState.eGameState_Coloring3D)
            {
                // In the Coloring3D state the model root gets a Coloring3DBehaviour each time Init
                // runs.
                m_pcModel.gameObject.AddComponent<Coloring3DBehaviour>();
            }
            // The sound root is looked up as Music, then Miusc, then Miusc with a trailing space,
            // and the first one found is used.
            m_pcMusic = m_pcTransform.FindChild("Music");
            if (m_pcMusic == null)
            {
                m_pcMusic = m_pcTransform.FindChild("Miusc");
            }
            if (m_pcMusic == null)
            {
                m_pcMusic = m_pcTransform.FindChild("Miusc ");
            }
            if (null != m_pcMusic)
            {
                // Its Init child holds the sounds used by PlayMovie("Init"), and it is made active
                // here.
                m_pcInitMusic = m_pcMusic.FindChild("Init");
                if (m_pcInitMusic != null)
                {
                    m_pcInitMusic.gameObject.SetActive(true);
                }
            }
            m_pcEffect = m_pcTransform.FindChild("Effect");
            if (null != m_pcEffect)
            {
                m_pcInitEffect = m_pcEffect.FindChild("Init");
            }
            if(null != m_pcMusic)
            {
                // Button_0 holds voices that PlayVoice plays in order, Button_1 voices picked at
                // random. With neither, m_pcButton is null and m_bMusicSequence keeps its previous
                // value.
                m_pcButton = m_pcMusic.FindChild("Button_0");
                if (m_pcButton == null)
                {
                    m_pcButton = m_pcMusic.FindChild("Button_1");
                    if (m_pcButton != null)
                    {
                        m_bMusicSequence = false;
                    }
                }
                else
                {
                    m_bMusicSequence = true;
                }
            }
            if(null != m_pcEffect)
            {
                // Only the Init effect starts active, and it is remembered as the last effect so
                // the next PlayMovie switches it off.
                for (int i = 0; i < m_pcEffect.childCount; i++)
                {
                    if (!m_pcEffect.GetChild(i).name.Equals("Init"))
                    {
                        m_pcEffect.GetChild(i).gameObject.SetActive(false);
                    }
                    else
                    {
                        m_pcEffect.GetChild(i).gameObject.SetActive(true);
                        m_pcLastEffect = m_pcEffect.GetChild(i);
                    }
                }
            }

            // The lists are rebuilt for this prefab. The clears must come before FindUVGO, which
            // already adds _Effect nodes from the model to m_pcEffectList.
            m_pcButtonList.Clear();
            m_pcClickDic.Clear();
            m_pcMovieList.Clear();
            m_pcEffectList.Clear();
            m_pcUVMovie.Clear();
            m_pcEffectOriScale.Clear();

            //UV动画查找
            FindUVGO(m_pcModel);

            if(null != m_pcButton)
            {
                for (int i = 0; i < m_pcButton.childCount; i++)
                {
                    // Every voice starts inactive; PlayVoice activates them one at a time.
                    m_pcButtonList.Add(m_pcButton.GetChild(i));
                    m_pcButton.GetChild(i).gameObject.SetActive(false);
                }
            }
            if (null != m_pcMusic)
            {
                Transform pcClickT = m_pcMusic.FindChild("Click");
                if (null != pcClickT)
                {
                    for(int i = 0; i < pcClickT.childCount; i++)
                    {
                        // Keyed by child name: with duplicate names the first child is kept,
                        // though every child is deactivated.
                        if (!m_pcClickDic.ContainsKey(pcClickT.GetChild(i).name))
                        {
                            m_pcClickDic.Add(pcClickT.GetChild(i).name, pcClickT.GetChild(i));
                        }
                        pcClickT.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
            if (null != m_pcModel && null != m_pcModel.GetComponent<Animation>())
            {
                m_pcAnimation = m_pcModel.GetComponent<Animation>();
                // Every clip of the model's Animation except Init becomes playable by tap, in the
                // order the Animation component enumerates them.
                foreach (AnimationState state in m_pcAnimation)
                {
                    if (!state.name.Equals("Init"))
                    {
                        m_pcMovieList.Add(state.name);
                    }
                }
            }
            if(null != m_pcEffect)
            {
                // Non-Init effect children become name-matched effects for PlayMovie. The scale of
                // every particle system beneath each child, Init included, is recorded for
                // resizing.
                for (int i = 0; i < m_pcEffect.childCount; i++)
                {
                    if(!m_pcEffect.GetChild(i).name.Equals("Init"))
                    {
                        m_pcEffectList.Add(m_pcEffect.GetChild(i));
                    }
                    //获取特效的大小
                    RecordEffectSize(m_pcEffect.GetChild(i));
                }
            }
            // The prefab's Position child, if present, decides where the Cube sits in front of the
            // camera while the image is lost.
            if(m_pcTransform.FindChild("Position")!= null)
            {
                m_CubePosition = m_pcTransform.FindChild("Position").localPosition;
            }
            else
            {
                m_CubePosition = new Vector3(0.0f, 0.0f, 1.5f);
            }
            m_pcCube.localPosition = m_CubePosition;
            // The original scale and the fixed original rotation are the references for resizing,
            // re-finding and ChangeView.
            m_VecOriScale = m_pcTransform.localScale;
            m_VecOriRotation = new Vector3(270, 0, 180);
        }
        /// <summary>
        /// 给相关节点添加碰撞体
        /// </summary>
        /// <param name="tran"></param>
        private void AddMeshCollider(Transform tran)
        {
            // Gives the node and all its descendants a MeshCollider so taps can raycast any part.
            // A node with a SkinnedMeshRenderer gets that renderer's shared mesh when its collider
            // has none.
            if (tran == null) { return; }
            if (tran.GetComponent<MeshCollider>() == null)
            {
                tran.gameObject.AddComponent<MeshCollider>();
            }
            MeshCollider pcMeshCollider = tran.GetComponent<MeshCollider>();
            if (pcMeshCollider.sharedMesh == null && tran.GetComponent<SkinnedMeshRenderer>() != null)
            {
                pcMeshCollider.sharedMesh = tran.GetComponent<SkinnedMeshRenderer>().sharedMesh;
            }
            for (int i = 0; i < tran.childCount; i++)
            {
                AddMeshCollider(tran.GetChild(i));
            }
        }
        /// <summary>
        /// 记录粒子区域大小
        /// </summary>
        /// <param name="tran"></param>
        private void RecordEffectSize(Transform tran)
        {
            // Records the starting local scale of each node in the subtree that has a
            // ParticleSystem. Dictionary.Add throws on a repeated key, so Init clears the
            // dictionary before recording.
            if(tran == null) { return; }
            if(tran.GetComponent<ParticleSystem>() != null)
            {
                m_pcEffectOriScale.Add(tran, tran.localScale);
            }
            for(int i=0; i< tran.childCount; i++)
            {
                RecordEffectSize(tran.GetChild(i));
            }
        }
        /// <summary>
        /// 找到UV值动画
        /// </summary>
        /// <param name="tran"></param>
        private void FindUVGO(Transform tran)
        {
            // Walks the model tree. Every node with an Animator is listed and disabled so
            // PlayMovie can later enable only the one named after the current clip, and nodes
            // whose names contain _Effect join the name-matched effects.
            if(tran == null) { return; }

            if(tran.GetComponent<Animator>() != null)
            {
                m_pcUVMovie.Add(tran);
                tran.GetComponent<Animator>().enabled = false;
            }
            if (tran.name.Contains("_Effect"))
            {
                m_pcEffectList.Add(tran);
            }
            for(int i=0; i< tran.childCount; i++)
            {
                FindUVGO(tran.GetChild(i));
            }
        }
        /// <summary>
        /// 播放动画
        /// </summary>
        /// <param name="pszMovieName">动画片段名称</param>
        private void PlayMovie(string pszMovieName)
        {
            // Without an Animation nothing is played, including sounds and effects.
            if (m_pcAnimation == null) { return; }

            // The sound and effect of the previous clip are switched off so they do not overlap
            // the new one.
            if (m_pcLastMusic != null) { m_pcLastMusic.gameObject.SetActive(false); }
            if (m_pcLastEffect != null) { m_pcLastEffect.gameObject.SetActive(false); }

            // Resetting the timer restarts the one-second wait in CheckPlayVideo.
            m_fTimer = 0;
            m_pcAnimation.Stop();
            // Stopping before assigning the clip makes the named clip start from its beginning.
            m_pcAnimation.clip = m_pcAnimation.GetClip(pszMovieName);
            m_pcAnimation.Play();

            if (pszMovieName.Equals("Init"))
            {
                if (m_pcInitMusic != null)
                {
                    // On the first play since instantiation or since HideObjects, every child and
                    // grandchild of the init sound is activated. On later plays only the child
                    // named Repeat is active and the others are deactivated.
                    if (m_bFirstPlay)
                    {
                        for(int i = 0; i < m_pcInitMusic.childCount; i++)
                        {
                            m_pcInitMusic.GetChild(i).gameObject.SetActive(true);
                            for(int j = 0; j < m_pcInitMusic.GetChild(i).childCount; j++)
                            {
                                m_pcInitMusic.GetChild(i).GetChild(j).gameObject.SetActive(true);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < m_pcInitMusic.childCount; i++)
                        {
                            if(m_pcInitMusic.GetChild(i).name == "Repeat")
                            {
                                m_pcInitMusic.GetChild(i).gameObject.SetActive(true);
                            }
                            else
                            {
                                m_pcInitMusic.GetChild(i).gameObject.SetActive(false);
                            }
                        }
                    }
                    //播放第一段声音
                    m_pcInitMusic.gameObject.SetActive(true);
                    // Recording the init sound as the last sound lets CheckPlayVideo wait on
                    // InitMusicIsPlaying instead of the click-sound test.
                    m_pcLastMusic = m_pcInitMusic;
                }
                if (m_pcInitEffect != null)
                {
                    //播放结束五环
                    m_pcInitEffect.gameObject.SetActive(true);
                    m_pcLastEffect = m_pcInitEffect;
                }
            }
            else
            {
                //激活声音
                if (m_pcClickDic.ContainsKey(pszMovieName))
                {
                    // The click sound is the Music/Click child named after the clip.
                    m_pcClickDic[pszMovieName].gameObject.SetActive(true);
                    m_pcLastMusic = m_pcClickDic[pszMovieName];
                }
                //激活五环
                foreach (Transform tran in m_pcEffectList)
                {
                    // An effect matches when its name without _Effect equals the clip, for example
                    // Jump_Effect for clip Jump. When several match, all are activated and the
                    // last becomes m_pcLastEffect, the only one the next call turns off.
                    string pszEffectName = tran.name.Replace("_Effect", string.Empty);
                    if (pszEffectName.Equals(pszMovieName))
                    {
                        tran.gameObject.SetActive(true);
                        m_pcLastEffect = tran;
                    }
                }
            }

            //播放相应的UV动画
            foreach(var trans in m_pcUVMovie)
            {
                // Only Animators on nodes named exactly like the clip run, and all others are
                // disabled; playing Init disables them all unless a node is named Init.
                if (trans.name.Equals(pszMovieName))
                {
                    trans.GetComponent<Animator>().enabled = true;
                }
                else
                {
                    trans.GetComponent<Animator>().enabled = false;
                }
            }
            // Cleared after any clip, so later Init plays use only the Repeat sound until the
            // model is hidden again.
            m_bFirstPlay = false;
        }
        /// <summary>
        /// 播放声音
        /// </summary>
        private void PlayVoice()
        {
            // Stops the last sound, then picks a button voice. In order mode it cycles 0, 1, …,
            // Count-1, 0; otherwise Random.Range with ints excludes the upper bound, so the index
            // runs from 0 to Count-1.
            if(m_pcTransform == null) { return; }
            if (m_pcLastMusic != null) { m_pcLastMusic.gameObject.SetActive(false); }
            if (m_pcButtonList == null || m_pcButtonList.Count <= 0)
            {
                return;
            }
            if (m_bMusicSequence)
            {
                if (m_n32CurMusicNumber + 1 >= m_pcButtonList.Count)
                {
                    m_n32CurMusicNumber = 0;
                }
                else
                {
                    m_n32CurMusicNumber++;
                }
                m_pcButtonList[m_n32CurMusicNumber].gameObject.SetActive(true);
                m_pcLastMusic = m_pcButtonList[m_n32CurMusicNumber];
            }
            else
            {
                int n32Index = UnityEngine.Random.Range(0, m_pcButtonList.Count);
                m_pcButtonList[n32Index].gameObject.SetActive(true);
                m_pcLastMusic = m_pcButtonList[n32Index];
            }

            // The chosen child is expected to carry an AudioSource, and that component is enabled
            // as well as the object being activated.
            m_pcLastMusic.GetComponent<AudioSource>().enabled = true;
        }
        private bool ChangeMusic(string name)
        {
            // Returns true when a new sound may start: there is no last sound, the last sound is
            // named Init, or its AudioSource is missing or has stopped.
            if (null == m_pcLastMusic || m_pcLastMusic.name.Equals("Init"))
            {
                return true;
            }
            if (null != m_pcLastMusic.GetComponent<AudioSource>() && m_pcLastMusic.GetComponent<AudioSource>().isPlaying)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 查看初始声音是否播放完毕
        /// </summary>
        private bool InitMusicIsPlaying()
        {
            // Returns false when the init sound object is inactive. Only its direct children are
            // checked, so grandchildren activated on first play are not counted.
            if (m_pcInitMusic == null) return false;
            if (!m_pcInitMusic.gameObject.activeSelf) return false;
            for(int i = 0; i < m_pcInitMusic.childCount; i++)
            {
                if (null == m_pcInitMusic.GetChild(i).GetComponent<AudioSource>()) { continue; }
                if (m_pcInitMusic.GetChild(i).GetComponent<AudioSource>().isPlaying)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 通过WWW加载本地资源
        /// </summary>
        /// <returns></returns>
        private IEnumerator InitGameObjectFromWWW()
        {
            // The flag is cleared before downloading so further finds wait; both failure paths set
            // it back so the next find retries.
            m_bIsFirstFound = false;
            // Reads the AssetBundle from persistentDataPath/ChannelId/AssetBundleName through a
            // file URL.
            m_pcWWW = new WWW("file:///" + Application.persistentDataPath +"/" + TargetInfo.ChannelId + "/" + TargetInfo.AssetBundleName);
            // Yielding the WWW suspends the coroutine until the download finishes.
            yield return m_pcWWW;
            if(m_pcWWW.error != null)
            {
                Debug.Log("download local target error,target name is " + TargetInfo.Name);
                m_bIsFirstFound = true;
                m_pcWWW.Dispose();
            }
            else
            {
                if (m_pcWWW.isDone)
                {
                    // The bundle's mainAsset is the prefab; the bundle stays loaded and referenced
                    // through m_pcWWW until ClearMemory unloads it.
                    if (m_pcWWW.assetBundle != null && m_pcWWW.assetBundle.mainAsset != null)
                    {
                        GameObject pcModel = Instantiate(m_pcWWW.assetBundle.mainAsset) as GameObject;
                        m_pcTransform = pcModel.transform;
                        // Init runs before naming and parenting because it only reads the prefab's
                        // children; ChangeView comes after parenting because it branches on the
                        // parent's name.
                        Init();
                        pcModel.name = TargetInfo.Name;
                        // If the target was lost during the download, the model goes straight
                        // under the camera's Cube.
                        if (m_bLostTarget)
                        {
                            pcModel.transform.SetParent(m_pcCube);
                        }
                        else
                        {
                            pcModel.transform.SetParent(this.transform);
                        }
                        ChangeView(m_bIsChangeView);
                        pcModel.transform.localPosition = Vector3.zero;
                        //还加载出来的时候，已经丢失识别图
                        if (!m_bBeFound)
                        {
                            // m_bBeFound is false here only when the loss came before loading
                            // finished, so the model is created hidden.
                            HideObjects(m_pcTransform);
                        }
                        else
                        {
                            //播放初始的动画
                            PlayMovie("Init");
                            // Announced together with the bundle so other found targets hide their
                            // models.
                            CGameEvent.Broadcast<UInt32, AssetBundle, Transform>(EGameEvent.eGameEvent_TargetFound, TargetInfo.Id, m_pcWWW.assetBundle, m_pcTransform);
                            CGLCtrl_GameLogic.Instance.CurTarget = this.transform.gameObject;
                        }
                        // Set only on success; it enables Update and the re-find path in
                        // OnTargetFound.
                        m_bIsLoad = true;
                        CGameEvent.Broadcast(EGameEvent.eGameEvent_InitTargetComplete);
                    }
                    else
                    {
                        Debug.Log("ARIsEasyBehaviour.LoadChanel() Load target id:" + TargetInfo.Id + " name:" + TargetInfo.Name + " faild!");
                        m_bIsFirstFound = true;
                    }
                }
            }

        }
        /// <summary>
        /// 加载直接进行加载
        /// </summary>
        private void InitGameObject()
        {
            // Start and complete broadcasts surround loading; on the WWW path, the complete
            // message is not sent if loading fails.
            CGameEvent.Broadcast(EGameEvent.eGameEvent_InitTargetStart);
            m_bIsFirstFound = false;
            // A non-null bundle cached under this Id in the shared dictionary is instantiated at
            // once without a download; the steps below follow the same order as in
            // InitGameObjectFromWWW.
            if (CGLCtrl_GameLogic.Instance.TargetIdAssetbundleDic.ContainsKey(TargetInfo.Id) && CGLCtrl_GameLogic.Instance.TargetIdAssetbundleDic[TargetInfo.Id] != null)
            {
                //从字典里直接拿
                GameObject pcModel = Instantiate(CGLCtrl_GameLogic.Instance.TargetIdAssetbundleDic[TargetInfo.Id].mainAsset) as GameObject;
                m_pcTransform = pcModel.transform;
                Init();
                pcModel.name = TargetInfo.Name;
                if(m_bLostTarget)
                {
                    pcModel.transform.SetParent(m_pcCube);
                }
                else
                {
                    pcModel.transform.SetParent(this.transform);
                }
                ChangeView(m_bIsChangeView);
                pcModel.transform.localPosition = Vector3.zero;
                //还加载出来的时候，已经丢失识别图
                if (!m_bBeFound)
                {
                    HideObjects(m_pcTransform);
                }
                else
                {
                    //播放初始的动画
                    PlayMovie("Init");
                    CGameEvent.Broadcast<UInt32, AssetBundle, Transform>(EGameEvent.eGameEvent_TargetFound, TargetInfo.Id, CGLCtrl_GameLogic.Instance.TargetIdAssetbundleDic[TargetInfo.Id], m_pcTransform);
                    CGLCtrl_GameLogic.Instance.CurTarget = this.transform.gameObject;
                }
                m_bIsLoad = true;
                CGameEvent.Broadcast(EGameEvent.eGameEvent_InitTargetComplete);
            }
            else
            {
                //字典里没有先去加载集合
                StartCoroutine(InitGameObjectFromWWW());
            }
        }
        /// <summary>
        /// 清除内存
        /// </summary>
        private void ClearMemory(uint id)
        {
            // Responds only to its own Id and only while a model exists. The flags return to the
            // never-found state, so the next find loads again.
            if (id != TargetInfo.Id || m_pcTransform == null) return;
            m_bIsLoad = false;
            m_bBeFound = false;
            m_bIsFirstFound = true;
            // Destroy removes the object at the end of the frame; clearing m_pcTransform at once
            // stops Update, OnGUI and the event handlers from using it.
            Destroy(m_pcTransform.gameObject);
            m_pcTransform = null;
            // Any exception in this block is swallowed. Unload(true) also unloads the assets
            // loaded from the bundle. The dictionary entry is removed only if unloading and
            // Dispose succeed, so it stays when m_pcWWW was never assigned.
            try
            {
                m_pcWWW.assetBundle.Unload(true);
                m_pcWWW.Dispose();
                CGLCtrl_GameLogic.Instance.TargetIdAssetbundleDic.Remove(id);
                Debug.Log("ClearMemory(),id " + id);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 改变特效大小
        /// </summary>
        /// <param name="tran"></param>
        /// <returns></returns>
        private void SetEffectSize(Transform tran)
        {
            foreach (KeyValuePair<Transform,Vector3> kvp in m_pcEffectOriScale)
            {
                // Each recorded particle node gets its original scale times m_fMultiple; for
                // example, 0.2 at a multiplier of 1.5 becomes 0.3.
                kvp.Key.localScale = kvp.Value * m_fMultiple;
            }
        }
        /// <summary>
        /// 重置
        /// </summary>
        private void Reset()
        {
            // Passes a null model so that OtherTargetFound hides this model whenever one exists,
            // without releasing it.
            OtherTargetFound(0, null, null);
        }
        /// <summary>
        /// 退出AR场景
        /// </summary>
        private void ExitARSceen()
        {
            // Same as Reset: the model is hidden but kept in memory.
            OtherTargetFound(0, null, null);
        }
        /// <summary>
        /// 放大目标
        /// </summary>
        void ZoomTarget()
        {
            //只有模型找到时才会调用
            if (m_pcTransform != null && m_bBeFound && m_fMultiple < 5)
            {
                // Each call adds 0.1 while the multiplier is below 5 and rescales from the
                // original; for example, 1.0 becomes 1.1 times m_VecOriScale.
                m_fMultiple += 0.1f;
                m_pcTransform.localScale = m_fMultiple * m_VecOriScale;
                SetEffectSize(m_pcEffect);
            }
        }
        /// <summary>
        /// 缩小目标
        /// </summary>
        void ShrinkTarget()
        {
            if (m_pcTransform != null && m_bBeFound && m_fMultiple > 0.5f)
            {
                // Steps down by 0.1 while the multiplier is above 0.5, rescaling from the original
                // the same way.
                m_fMultiple -= 0.1f;
                m_pcTransform.localScale = m_fMultiple * m_VecOriScale;
                SetEffectSize(m_pcEffect);
            }
        }
        /// <summary>
        /// 设置模型大小
        /// </summary>
        void SetModelSize(float offset)
        {
            if(m_pcTransform == null) { return; }
            // Adds a relative step and clamps to 0.5–5: 4.98 plus 0.05 gives 5.03, which is set to
            // 5.
            m_fMultiple += offset;
            if (m_fMultiple > 5)
            {
                m_fMultiple = 5;
            }
            else if (m_fMultiple < 0.5)
            {
                m_fMultiple = 0.5f;
            }
            m_pcTransform.localScale = m_fMultiple * m_VecOriScale;
            SetEffectSize(m_pcEffect);
        }
        void RatateModel(float offset)
        {
            if (m_pcTransform == null) { return; }
            if (!m_bLockRotate && !m_bIsOnSlider)
            {
                // Sets an absolute local yaw with X and Z set to 0, which replaces any tilt
                // applied by ChangeView.
                m_pcTransform.localRotation = Quaternion.Euler(new Vector3(0, offset, 0));
            }
        }
        #endregion
    }
}

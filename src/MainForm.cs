/*
 * Hosts the game in a Windows Forms window and owns the shared state as statics: the Direct3D,
 * DirectSound and DirectInput devices, the textures and sounds loaded from resource files, the
 * players and the active actors. LoadKeyConfig must run before InitializeDirect3D because it sets
 * the window mode, and the device must exist before InitializeResource builds textures on it.
 * MainLoop then runs once per frame: it merges queued actors, reads keyboard and pads, runs the
 * current scene, plays flagged sounds, waits out the rest of the frame and switches scenes when
 * SetScene has asked for it. Scenes are SceneOfBase objects held in nowScene and beforeScene.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using Microsoft.DirectX.DirectSound;
using Microsoft.DirectX.AudioVideoPlayback;
using Device = Microsoft.DirectX.Direct3D.Device;
using Manager = Microsoft.DirectX.Direct3D.Manager;
using DeviceType = Microsoft.DirectX.Direct3D.DeviceType;
using Color = System.Drawing.Color;

namespace AltaZa
{
    public class MainForm : Form
    {
        public static Device D3Ddevice = null;
        public static Microsoft.DirectX.DirectSound.Device SoundDevice = null;
        /// <summary>
        /// Slots for up to four attached game controllers, filled in enumeration order by
        /// CreateInputDevice; joyPad_Count says how many are valid.
        /// </summary>
        public static Microsoft.DirectX.DirectInput.Device[]
            Inputdevice_Joypad = new Microsoft.DirectX.DirectInput.Device[4];
        public static Microsoft.DirectX.DirectInput.Device
            Inputdevice_Keyboard = null;
        /// <summary>
        /// Cleared when Escape is pressed; MainLoop closes the form at the end of the frame in
        /// which it turns false.
        /// </summary>
        public static bool isForm = true;

        public const int FPS = 60;
        public static Microsoft.DirectX.Direct3D.Font _font = null;
        public static PresentParameters presentParameters;
        public static Sprite _sprite = null;
        public static int joyPad_Count;
        /// <summary>
        /// Keyed by category ("chara", "icon", "bg", "object", "button", "mapchip", "window"), each
        /// holding the textures whose resource names contained that word.
        /// </summary>
        public static Dictionary<string, MyTexture[]> texList = new Dictionary<string, MyTexture[]>();
        public static List<SE> seList = new List<SE>();
        /// <summary>
        /// Scene requested by the last SetScene call; InitializeScene reads it only when nowScene
        /// is null.
        /// </summary>
        private static SCENE scene = SCENE.タイトルシーン;
        public static int[] seCnt;
        private int isWindowMode;
        /// <summary>
        /// Set by SetScene and cleared by InitializeScene; MainLoop checks it only after the
        /// frame's work, so a scene switch never happens partway through a scene's Loop.
        /// </summary>
        private static bool isChangeOfScene = false;
        public  bool IsChangeOfScene { get { return isChangeOfScene; } }
        private int progress;
        public static List<Player> playerList = new List<Player>(4);
        public static List<BaseCharactor> actors = new List<BaseCharactor>();
        /// <summary>
        /// Actors queued by AddReserved during a frame; MainLoop moves them into actors at the
        /// start of the next frame.
        /// </summary>
        private static List<BaseCharactor> reservActors = new List<BaseCharactor>();
        /// <summary>
        /// nowScene is the scene being run and beforeScene the one left last; SetScene can swap
        /// them to resume a scene instead of rebuilding it.
        /// </summary>
        private static SceneOfBase nowScene = null;
        private static SceneOfBase beforeScene = null;
        /// <summary>
        /// Holds the controller each player received in LoadKeyConfig, indexed by player number, so
        /// SetScene can hand those controllers back.
        /// </summary>
        public static readonly GameController[] tempController = new GameController[4];
        public static Audio audio;
        private int time;
        private int frame = 0;
        private int ItemTime;
        public static ASCIICode code;
        public static bool isSecret;
        public static KeyParameters keyParam;
        private KeyboardState key;
        private byte[] buttons;
        private JoystickState jkey;

        private List<Audio> bgmList = new List<Audio>();

        /// <summary>
        /// Tick count at the start of the current timing window, reset by MainLoop about every FPS
        /// frames.
        /// </summary>
        private int before = Environment.TickCount;
        private MapChip[,] map = new MapChip[13,10];
        private Random rand = new Random(Environment.TickCount);
        //---Dispose-------
        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }


        //---コンストラクタ---
        public MainForm()
        {
            InitializeComponent();
            // Opaque and AllPaintingInWmPaint stop Windows Forms from erasing the client area,
            // leaving the drawing to Direct3D.
            this.SetStyle(ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint, true);
            this.Text = "東方落試合";
        }
        //--一般処理--

        /// <summary>
        /// メインループの関数
        /// </summary>
        public void MainLoop()
        {
            int now = System.Environment.TickCount;
            // Milliseconds that should have elapsed since before at 60 frames per second. At frame
            // 30, n is 499, and if only 400 ms have passed the loop sleeps 99 ms further down.
            int n = (int)(frame * 16.666666f);
            progress = now - before;
 
            // Queued actors join only here, so actors does not grow while nowScene.Loop runs.
            if (reservActors.Count > 0)
            {
                actors.AddRange(reservActors);
                reservActors.Clear();
            }
            // Input is read before the scene runs so the scene sees this frame's press and release
            // flags.
            KeyContents();                      //----キーの処理---
            nowScene.Loop();
            // Play is called every frame for each sound whose IsPlay is true. Any exception from a
            // sound is swallowed so it does not stop the others or the frame.
            foreach (SE se in seList)
            {
                try
                {
                    if (se.IsPlay)
                    {
                        se.Play();
                    }
                }
                catch
                {
                }
            }
            if (n > progress) System.Threading.Thread.Sleep(n - progress);
            //---ＦＰＳの計算
            float FRAME;
            // Once frame passes FPS the timing window restarts: before moves to the current tick
            // and frame wraps, so the sleep target n is measured from the new start.
            if (frame > FPS)
            {
                FRAME = 60000.0f / (Environment.TickCount - before);
                before = Environment.TickCount;
                frame %= FPS;
            }
            frame++; time++;
            //シーン変更
            if (IsChangeOfScene) InitializeScene();
            if (!isForm) Close();
        }
        public void InitializeDirect3D()
        {
            //----パラメータの設定---
            try
            {
                // Order matters: the parameters must exist before the device, and render states,
                // the sprite and the font all need the device.
                CreatePresentParameters();
                CreateDirect3D();                 //-----デバイスの作成-----
                CreateRenderState();            //-----レンダリング設定-----
                CreateFont();                    //-----フォントの生成-----
            }
            catch (Direct3DXException exception)
            {
                // Shows the error, then rethrows so the caller still sees the failure.
                MessageBox.Show(exception.ToString(), "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                throw;
            }
        }
        public void InitializeScene()
        {
            // A new scene object is built only when SetScene has cleared nowScene; after a swap
            // back the existing object is kept and only Init runs again.
            if (scene == SCENE.タイトルシーン && nowScene == null)
            {
                SceneOfTitle sceneTitle = new SceneOfTitle(this);
                nowScene = sceneTitle;
            }
            else if (scene == SCENE.キャラクター選択シーン && nowScene == null)
            {
                SceneOfSelectCharactor selectCharactor = new SceneOfSelectCharactor(this);
                nowScene = selectCharactor;
            }
            else if (scene == SCENE.シングルキャラクタ選択シーン && nowScene == null)
            {
                SceneOfSingleSelectCharactor singleselectCharactor = new SceneOfSingleSelectCharactor(this);
                nowScene = singleselectCharactor;
            }
            else if (scene == SCENE.シングルモードシーン && nowScene == null)
            {
                SceneOfSingleMode singlemode = new SceneOfSingleMode(this);
                nowScene = singlemode;
            }
            else if (scene == SCENE.メインシーン && nowScene == null)
            {
                SceneOfMain sceneMain = new SceneOfMain(this);
                nowScene = sceneMain;
            }
            else if (scene == SCENE.オプションシーン && nowScene == null)
            {
                SceneOfDiagram sceneDiagram = new SceneOfDiagram(this);
                nowScene = sceneDiagram;

            }
            // Init runs on every switch, whether the scene was just built or resumed.
            nowScene.Init();
            isChangeOfScene = false;
        }
        private void CreatePresentParameters()
        {
            presentParameters = new PresentParameters();
            // isWindowMode comes from the last line of Key.cfg, so LoadKeyConfig must run first; 1
            // means windowed and any other value means full screen.
            presentParameters.Windowed = (isWindowMode == 1) ? true : false;
            presentParameters.EnableAutoDepthStencil = true;
            // Picks the best depth-stencil format the default adapter supports: D24S8, else
            // D24X4S4, else D16.
            presentParameters.AutoDepthStencilFormat = Manager.CheckDeviceFormat
                (Manager.Adapters.Default.Adapter,
                DeviceType.Hardware,
                Manager.Adapters.Default.CurrentDisplayMode.Format,
                Usage.DepthStencil, ResourceType.Surface, DepthFormat.D24S8) ?
                DepthFormat.D24S8 :
                Manager.CheckDeviceFormat(Manager.Adapters.Default.Adapter,
                DeviceType.Hardware,
                Manager.Adapters.Default.CurrentDisplayMode.Format,
                Usage.DepthStencil, ResourceType.Surface, DepthFormat.D24X4S4) ?
                DepthFormat.D24X4S4 : DepthFormat.D16;
            presentParameters.SwapEffect = SwapEffect.Discard;
            // Full screen needs a 640x480 mode at exactly FPS hertz; the first match fixes the
            // back buffer size and format.
            if (presentParameters.Windowed == false)
            {
                bool isFound = false;
                foreach (DisplayMode mode in Manager.Adapters[0].SupportedDisplayModes)
                {
                    if (mode.Width == 640 && mode.Height == 480 &&
                        mode.RefreshRate == FPS)
                    {
                        presentParameters.BackBufferWidth = 640;
                        presentParameters.BackBufferHeight = 480;
                        presentParameters.BackBufferFormat = mode.Format;
                        presentParameters.FullScreenRefreshRateInHz = FPS;
                        isFound = true;
                        break;
                    }
                }
                if (!isFound)
                {
                    // With no such mode the method shows a message and returns before setting the
                    // device window and the presentation fields below.
                    MessageBox.Show("指定したディプレイモードは見つかりませんでした。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
            }
            else
            {
                // In windowed mode, zero sizes and Format.Unknown let Direct3D take the size from
                // the window and the format from the current desktop mode.
                presentParameters.BackBufferWidth = 0;
                presentParameters.BackBufferHeight = 0;
                presentParameters.BackBufferFormat = Format.Unknown;
                presentParameters.FullScreenRefreshRateInHz = 0;
            }
            presentParameters.DeviceWindow = this;
            presentParameters.DeviceWindowHandle = Handle;
            presentParameters.BackBufferCount = 0;
            presentParameters.MultiSample = MultiSampleType.None;
            presentParameters.MultiSampleQuality = 0;
            presentParameters.PresentationInterval = PresentInterval.Default;
            presentParameters.ForceNoMultiThreadedFlag = false;
            presentParameters.PresentFlag = PresentFlag.None;
        }
        private void CreateDirect3D()
        {
            try
            {
                // Tries hardware vertex processing first, then software vertex processing, then
                // the reference device; only a failure of the last is passed on.
                D3Ddevice = new Device(
                    0,
                    DeviceType.Hardware,
                    presentParameters.DeviceWindow,
                    CreateFlags.HardwareVertexProcessing,
                    presentParameters
                    );
            }
            catch (DirectXException)
            {
                try
                {
                    D3Ddevice = new Device(
                                0,
                                DeviceType.Hardware,
                                presentParameters.DeviceWindow,
                                CreateFlags.SoftwareVertexProcessing,
                                presentParameters);
                }
                catch (DirectXException)
                {
                    try
                    {
                        D3Ddevice = new Device(
                                0,
                                DeviceType.Reference,
                                presentParameters.DeviceWindow,
                                CreateFlags.SoftwareVertexProcessing,
                                presentParameters);
                    }
                    catch (DirectXException exception)
                    {
                        throw exception;
                    }
                }
            }
        }
        private void CreateRenderState()
        {
            // Texture alpha is multiplied by the texture factor, and linear white fog runs from
            // depth 30 to 60.
            D3Ddevice.RenderState.AlphaBlendEnable = true;
            CreateRenderStateSourceBlend();
            D3Ddevice.TextureState[0].AlphaOperation = TextureOperation.Modulate;
            D3Ddevice.TextureState[0].AlphaArgument1 = TextureArgument.TextureColor;
            D3Ddevice.TextureState[0].AlphaArgument2 = TextureArgument.TFactor;
            D3Ddevice.RenderState.PointSpriteEnable = true;
            D3Ddevice.RenderState.PointScaleEnable = true;
            D3Ddevice.RenderState.PointSize = 1f;
            D3Ddevice.RenderState.PointScaleA = 0f;
            D3Ddevice.RenderState.PointScaleB = 0f;
            D3Ddevice.RenderState.PointScaleC = 1f;

            D3Ddevice.RenderState.FogEnable = true;
            D3Ddevice.RenderState.FogColor = Color.White;
            D3Ddevice.RenderState.FogTableMode = FogMode.Linear;
            D3Ddevice.RenderState.FogVertexMode = FogMode.Linear;
            D3Ddevice.RenderState.FogStart = 30.0f;
            D3Ddevice.RenderState.FogEnd = 60.0f;
            D3Ddevice.RenderState.FogDensity = 0.05f;
            // The sprite is created last because it needs the finished device; BaseCharactor.Draw
            // draws through it.
            _sprite = new Sprite(D3Ddevice);
        }
        private void CreateRenderStateSourceBlend()
        {
            // Both source and destination blend factors use the destination alpha.
            D3Ddevice.RenderState.SourceBlend = Blend.DestinationAlpha;
            D3Ddevice.RenderState.DestinationBlend = Blend.DestinationAlpha;
        }
        public void CreateInputDevice()
        {
            // keyParam is prepared before the first GetData, which clears and fills its arrays.
            keyParam.Initialize();
            Inputdevice_Keyboard = new Microsoft.DirectX.DirectInput.Device(
                        SystemGuid.Keyboard);
            // Background, non-exclusive cooperation lets the keyboard be read while the window is
            // not focused and while other programs also use it.
            Inputdevice_Keyboard.SetCooperativeLevel(this, CooperativeLevelFlags.Background | CooperativeLevelFlags.NonExclusive);
            Inputdevice_Keyboard.Acquire();

            int i = 0;
            buttons = jkey.GetButtons();
            jkey = new JoystickState();
            // Only attached game controllers are listed; each becomes a device in the next free
            // slot, and i ends as their count.
            foreach (DeviceInstance device in Microsoft.DirectX.DirectInput.Manager.GetDevices(Microsoft.DirectX.DirectInput.DeviceClass.GameControl, EnumDevicesFlags.AttachedOnly))
            {
                Inputdevice_Joypad[i++] = new Microsoft.DirectX.DirectInput.Device(device.InstanceGuid);
            }
            for (int u = 0; u < i; u++)
            {
                Inputdevice_Joypad[u].SetDataFormat(DeviceDataFormat.Joystick);
            }
            joyPad_Count = i;

            // Every axis is given the range -1000 to +1000, which the threshold of 300 in GetData
            // relies on.
            for (int u = 0; u < joyPad_Count; u++)
            {
                foreach (DeviceObjectInstance doi in Inputdevice_Joypad[u].Objects)
                {
                    // 軸
                    if ((doi.ObjectId & (int)DeviceObjectTypeFlags.Axis) != 0)
                        Inputdevice_Joypad[u].Properties.SetRange(ParameterHow.ById, doi.ObjectId, new InputRange(-1000, +1000));
                }
            }
        }
        private void CreateFont()
        {
            try
            {
                FontDescription fontD = new FontDescription();
                fontD.Width = 8;
                fontD.Height = 16;
                fontD.FaceName = "ＭＳ ゴシック";
                fontD.Quality = FontQuality.ClearTypeNatural;
                _font = new Microsoft.DirectX.Direct3D.Font(D3Ddevice, fontD);
            }
            catch (DirectXException exception)
            {
                throw exception;
            }
        }
        public void LoadKeyConfig()
        {
            try
            {
                // Key.cfg must hold four lines of ten comma-separated integers, one line per
                // player, followed by a line with the window mode. A short or non-numeric line
                // throws, and the exception is rethrown to the caller.
                StreamReader sr = new StreamReader("Key.cfg", Encoding.GetEncoding("Shift_JIS"));
                string buf;
                string[] splite;
                int abgo, left, up, right, padNumber, down, return_, hold, str, strup;
                int controllID = 0;
                for (int i = 0; i < 4; i++)
                {
                    buf = sr.ReadLine();
                    Player player = new Player(controllID++);
                    splite = buf.Split(new char[] { ',' });
                    //---コントローラ設定の場所指定-----
                    padNumber = Int32.Parse(splite[0]);
                    // Fields are read in file order pad number, abgo, str, hold, left, up, right,
                    // down, return, strup, but SetUpController takes them in a different order.
                    abgo = Int32.Parse(splite[1]);
                    str = Int32.Parse(splite[2]);
                    hold = Int32.Parse(splite[3]);
                    left = Int32.Parse(splite[4]);
                    up = Int32.Parse(splite[5]);
                    right = Int32.Parse(splite[6]);
                    down = Int32.Parse(splite[7]);
                    return_ = Int32.Parse(splite[8]);
                    strup = Int32.Parse(splite[9]);
                    //--------------
                    player.Controller.SetUpController(padNumber, up, right, down, return_, strup, left, hold, abgo, str);
                    playerList.Add(player);
                    // Remembers this controller per player number for SetScene to restore.
                    tempController[i] = player.Controller;
                }
                buf = sr.ReadLine();
                isWindowMode = Int32.Parse(buf);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        private void GetData()
        {
            key = Inputdevice_Keyboard.GetCurrentKeyboardState();
            // Previous frame's key states, kept to tell new presses from held keys.
            bool[] before = (bool[])keyParam.keys.Clone();
            Array.Clear(keyParam.keys, 0, 256);
            Array.Clear(keyParam.keys_push, 0, keyParam.keys_push.Length);
            // keys is true while a key is down, keys_push only on the first frame it is down, and
            // keys_up on the frame it is first found up after being down. For example, a key held
            // for three frames sets keys_push on the first of them only.
            for (int j = 0; j < keyParam.keys.Length; j++)
            {
                if (key[(Microsoft.DirectX.DirectInput.Key)j] == true)
                {
                    if (before[j] == false)
                    {
                        keyParam.keys_push[j] = true;
                    }
                    else
                    {
                        keyParam.keys_push[j] = false;
                    }
                    keyParam.keys[j] = true;
                }
                else
                {
                    if (before[j] == true) keyParam.keys_up[j] = true;
                    else keyParam.keys_up[j] = false;
                }
            }

            for (int j = 0; j < joyPad_Count; j++)
            {
                try
                {
                    // Polling can fail when the pad is not acquired. Any InputException leads to
                    // an Acquire attempt, and the pad is skipped for this frame if that also
                    // fails.
                    Inputdevice_Joypad[j].Poll();
                }
                catch (InputException e)
                {
                    if (e is NotAcquiredException || e != null)
                    {
                        try
                        {
                            Inputdevice_Joypad[j].Acquire();

                        }
                        catch (InputException e2)
                        {
                            continue;
                        }
                    }
                }
                try
                {
                    // If reading the state fails, the pad is skipped and its players' arrays keep
                    // last frame's values.
                    jkey = Inputdevice_Joypad[j].CurrentJoystickState;

                }
                catch (InputException e2)
                {
                    continue;
                }
                foreach (Player btn in playerList)
                {
                    // One pad can drive several players; each player bound to pad j gets its own
                    // pad, push and up arrays rebuilt from the same state.
                    if (btn.Controller.PadNumber == j)
                    {
                        before = (bool[])btn.Controller.pad.Clone();
                        Array.Clear(btn.Controller.pad, 0, 256);
                        Array.Clear(btn.Controller.push, 0, 256);
                        Array.Clear(btn.Controller.up, 0, 256);
                        buttons = jkey.GetButtons();

                        for (int i = 0; i < buttons.Length; i++)
                        {
                            // Indices 100 to 103 are not read as buttons but as stick directions,
                            // so a controller can bind a direction like a button.
                            if (i < 100 || i > 103)
                            {
                                // DirectInput marks a pressed button with the high bit 0x80.
                                if ((buttons[i] & 0x80) != 0 == true)
                                {
                                    if (before[i] == false)
                                    {
                                        btn.Controller.push[i] = true;
                                    }
                                    else
                                    {
                                        btn.Controller.push[i] = false;
                                    }
                                    btn.Controller.pad[i] = true;
                                }
                                else
                                {
                                    if (before[i] == true) btn.Controller.up[i] = true;
                                    else btn.Controller.up[i] = false;
                                }
                            }
                            else
                            {

                                // 300 is 30% of the ±1000 axis range. 100 is up (Y below -300),
                                // 101 is down, 102 is right and 103 is left, so Y at -450 sets
                                // index 100.
                                int range = 300;
                                bool isInput = false;
                                switch (i)
                                {
                                    case 100:
                                        if (jkey.Y < -range)
                                        {
                                            isInput = true;
                                        }
                                        break;
                                    case 101:
                                        if (jkey.Y > range)
                                        {
                                            isInput = true;
                                        }
                                        break;
                                    case 102:
                                        if (jkey.X > range)
                                        {
                                            isInput = true;
                                        }
                                        break;
                                    case 103:
                                        if (jkey.X < -range)
                                        {
                                            isInput = true;
                                        }
                                        break;
                                }
                                if (isInput)
                                {
                                    if (before[i] == false)
                                    {
                                        btn.Controller.push[i] = true;
                                    }
                                    else
                                    {
                                        btn.Controller.push[i] = false;
                                    }
                                    btn.Controller.pad[i] = true;

                                }
                            }
                        }
                    }
                }
            }
        }
        private void KeyContents()
        {
            GetData();
            // Escape acts only on the frame it is first pressed, and the form closes at the end of
            // that same MainLoop.
            if (keyParam.keys_push[(int)Microsoft.DirectX.DirectInput.Key.Escape] == true)
            {
                isForm = false;
            }
        }

        private void Render()
        {
            // Clears to dark blue, runs an empty sprite batch and presents the frame.
            D3Ddevice.Clear(ClearFlags.Target | ClearFlags.ZBuffer, Color.DarkBlue, 1.0f, 0);
            D3Ddevice.BeginScene();
            _sprite.Begin(SpriteFlags.AlphaBlend);

            _sprite.End();
            D3Ddevice.EndScene();
            D3Ddevice.Present();
        }

        public bool InitializeResource(string FolderName)
        {
            SoundDevice = new Microsoft.DirectX.DirectSound.Device();
            SoundDevice.SetCooperativeLevel(this, CooperativeLevel.Priority);
            seList = new List<SE>();

            List<MyTexture> chara_tex = new List<MyTexture>();
            List<MyTexture> icon_tex = new List<MyTexture>();
            List<MyTexture> bg_tex = new List<MyTexture>();
            List<MyTexture> object_tex = new List<MyTexture>();
            List<MyTexture> button_tex = new List<MyTexture>();
            List<MyTexture> mapChip_tex = new List<MyTexture>();
            List<MyTexture> window_tex = new List<MyTexture>();
            // ファイルからストリームを開く

            MyTexture texPng;
            SE soundWav;
            // rkey.dat lists the resources stored back to back in resource.dat. Each of its bytes
            // is incremented by one and the array is reversed before being read as Shift_JIS text.
            StreamReader sr = new StreamReader("rkey.dat", System.Text.Encoding.GetEncoding("Shift_JIS"));
            int nF = 0;
            string str_full,str,value;
            int value2;
            byte[] buffer = new byte[sr.BaseStream.Length];
            sr.BaseStream.Read(buffer, 0, buffer.Length);
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i]++;
            }
            Array.Reverse(buffer);
            str_full = System.Text.Encoding.GetEncoding("Shift_JIS").GetString(buffer);
            FileStream fs = new FileStream("resource.dat", FileMode.Open, FileAccess.Read); // ファイルを開く
            // Each manifest line has the form name:size and must end with a newline. The next size
            // bytes of resource.dat belong to that name, so the lines must follow the order of the
            // data; an entry of size 2048 consumes the following 2048 bytes.
            while (str_full.Length > 0)
            {
                int number = str_full.IndexOf("\n");
                str = str_full.Substring(0, number);
                str_full = str_full.Remove(0, number + 1);
                string[] split = str.Split(new char[]{ ':' });
                value = split[0];
                value2 = Int32.Parse(split[1]);
                byte[] buffer2 = new byte[value2];
                fs.Read(buffer2, 0, value2);

                nF += value2;
                MemoryStream ms = new MemoryStream(buffer2);
        
                // A name containing .png becomes a texture in the first matching category, checked
                // in the order chara, icon, bg, object, button, mapchip, window; a png matching
                // none is created but stored nowhere.
                if (value.IndexOf(".png") > -1)
                {
                    texPng = new MyTexture();
                    texPng.SetTexture(ref D3Ddevice, ms, value);
                    if (value.IndexOf("chara") > -1)
                        chara_tex.Add(texPng);
                    else if (value.IndexOf("icon")>-1)
                        icon_tex.Add(texPng);
                    else if (value.IndexOf("bg")>-1)
                        bg_tex.Add(texPng);
                    else if (value.IndexOf("object")>-1)
                        object_tex.Add(texPng);
                    else if (value.IndexOf("button")>-1)
                        button_tex.Add(texPng);
                    else if (value.IndexOf("mapchip")>-1)
                        mapChip_tex.Add(texPng);
                    else if (value.IndexOf("window")>-1)
                        window_tex.Add(texPng);                   
                }
                else if(value.IndexOf(".wav")>-1)
                {
                    // A .wav name becomes a sound effect. Names with neither extension are
                    // skipped, though their bytes are still consumed.
                    soundWav = new SE();
                    soundWav.SetSound(value, ms);
                    seList.Add(soundWav);
                }
            }


            // Each category is stored even when empty, so lookups by these keys find an array.
            texList["chara"] = chara_tex.ToArray();
            texList["icon"] = icon_tex.ToArray();
            texList["bg"] = bg_tex.ToArray();
            texList["object"] = object_tex.ToArray();
            texList["button"] = button_tex.ToArray();
            texList["mapchip"] = mapChip_tex.ToArray();
            texList["window"] = window_tex.ToArray();
            code = new ASCIICode();
            return true;
        }
        public static void SetScene(SCENE s)
        {
            // The actor list is cleared at once, but the new scene starts only at the end of the
            // current MainLoop.
            actors.Clear();
            scene = s;
            isChangeOfScene = true;
            // Returning to the scene just left swaps the two scene objects so the old one is
            // resumed; the main scene is the exception and is always rebuilt. For example, going
            // from title to character select leaves title in beforeScene, and going back swaps the
            // same title object in again.
            if (beforeScene != null && beforeScene.Scene == s)
            {
                if (s == SCENE.メインシーン)
                {
                    beforeScene = nowScene;
                    nowScene = null;
                    return;
                }
                // Here this means the target is character select, and each player's controller is
                // reset to the one stored by LoadKeyConfig.
                if (beforeScene.Scene == SCENE.キャラクター選択シーン)
                {
                    foreach (Player player in playerList)
                    {
                        player.Controller = tempController[player.PlayerNumber];
                    }

                }
                SceneOfBase buffer = nowScene;
                nowScene = beforeScene;
                beforeScene = buffer;
            }
            else
            {
                // Any other target clears nowScene so InitializeScene builds a fresh scene.
                beforeScene = nowScene;
                nowScene = null; 
            }
        }
        public void Disposed()
        {

        }
        /// <summary>
        /// Copies into tex the Direct3D texture of the first entry in category key whose name
        /// contains tex.name, in load order. A short name can match a longer one. With no match tex
        /// is left unchanged, and an unknown key sets its texture to null.
        /// </summary>
        public static void SearchOfTexture(ref MyTexture tex, string key)
        {
            try
            {
                MyTexture tmp;
                MyTexture[] texs = texList[key].ToArray();

                for (int i = 0; i < texs.Length; i++)
                {
                    tmp = texs[i];
                    if (tmp.name.IndexOf(tex.name) > -1)
                    {
                        tex.texture = tmp.texture;
                        break;
                    }
                }

            }
            catch
            {
                tex.texture = null;
            }
        }
        /// <summary>
        /// Calls Stanby on the first sound whose name contains name; later matches are skipped and
        /// any exception is swallowed.
        /// </summary>
        public static void SetOfSound(string name)
        {
            
            try
            {
                foreach(SE bgm in seList)
                {
                    if (bgm.Name.IndexOf(name) > -1)
                    {
                        bgm.Stanby();
                        break;
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same lookup as SetOfSound, but stops the matched sound.
        /// </summary>
        public static void StopOfSound(string name)
        {
            try
            {
                foreach (SE bgm in seList)
                {
                    if (bgm.Name.IndexOf(name) > -1)
                    {
                        bgm.Stop();
                        break;
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Objects added here enter actors at the start of the next MainLoop frame.
        /// </summary>
        public static void AddReserved(BaseCharactor b)
        {
            reservActors.Add(b);
        }
    }
}

using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using AltaZa;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AltaZa.Tests
{
    /// <summary>
    /// The program, joined as Program.Main joins it, once a test run: MainForm's state is static.
    /// Each test starts from a new title scene and drives the game with the keys of Key.cfg.
    /// </summary>
    public static class Game
    {
        public const Keys Up = Keys.Up, Down = Keys.Down, Right = Keys.Right, Left = Keys.Left,
            A = Keys.Z, B = Keys.X, C = Keys.C, D = Keys.V, Pause = Keys.Return;
        public const Keys A2 = Keys.G, B2 = Keys.H, Left2 = Keys.A, Right2 = Keys.D, Up2 = Keys.W, Down2 = Keys.S;

        private static MainForm form;
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        public static MainForm Form { get { return form; } }

        /// <summary>Starts the program the first time; later calls go back to a new title scene.</summary>
        public static MainForm Title()
        {
            if (form == null)
            {
                Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
                File.WriteAllText("diagram.dam", "");
                form = new MainForm();
                BaseCharactor.BaseInitialize();
                form.LoadKeyConfig();
                form.InitializeDirect3D();
                form.CreateInputDevice();
                form.InitializeResource("");
                form.InitializeScene();
                form.Show();
            }
            else
            {
                MainForm.actors.Clear();
                MainForm.isForm = true;
                MainForm.isSecret = false;
                Set(typeof(SceneOfTitle), "isEndTitle", false);
                Set(typeof(MainForm), "scene", SCENE.タイトルシーン);
                Set(typeof(MainForm), "nowScene", null);
                Set(typeof(MainForm), "beforeScene", null);
                for (int i = 0; i < 4; i++) MainForm.playerList[i].Controller = MainForm.tempController[i];
                form.InitializeScene();
            }
            return form;
        }

        /// <summary>A new title with the logo skipped and "press start" passed: the menu.</summary>
        public static object Menu()
        {
            Title();
            Press(A, A);
            return Scene;
        }

        /// <summary>One pass of MainLoop's input and scene, without the Close that follows a quit.</summary>
        public static void Step(Keys k)
        {
            Hold(k, true);
            Invoke(form, "KeyContents");
            ((SceneOfBase)Scene).Loop();
            Hold(k, false);
            Invoke(form, "KeyContents");
        }

        /// <summary>
        /// A versus match as the select hands it on: player 1 (red) against player 2 (blue) on the
        /// ice stage, START cut short, without the item boxes that lie at random places. Returns the
        /// match's GameSystem.
        /// </summary>
        public static object Match(string a, string b, bool hp = false)
        {
            Title();
            for (int i = 0; i < 4; i++)
            {
                Player p = MainForm.playerList[i];
                p.IsJoin = i < 2;
                p.CharaName = i == 0 ? a : b;
                p.Team = i == 0 ? TEAM.Red : TEAM.Blue;
            }
            SceneOfMain.SetParameter(3, 0, 0, hp, false);
            MainForm.SetScene(SCENE.メインシーン);
            form.InitializeScene();
            object gs = Get(Scene, "gs");
            SetEnum(gs, "state", "Playing");
            Frames(5);
            MainForm.actors.RemoveAll(x => x is Box);
            return gs;
        }

        public static Charctor Fighter(int player) { return MainForm.playerList[player].Target; }

        /// <summary>Puts a fighter at (x, y) facing direction (0 up, 90 right).</summary>
        public static void Place(Charctor c, float x, float y, short direction)
        {
            c.Position = new Microsoft.DirectX.Vector2(x, y);
            c.Direction = direction;
        }

        public static void SetEnum(object o, string name, string value)
        {
            Type t = o.GetType();
            FieldInfo f = null;
            for (; f == null; t = t.BaseType) f = t.GetField(name, Any);
            f.SetValue(o, Enum.Parse(f.FieldType, value));
        }

        public static object Scene { get { return Get(typeof(MainForm), "nowScene"); } }

        /// <summary>Frames of MainLoop, without its sleep to 60 frames a second.</summary>
        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Set(form, "before", Environment.TickCount - 100000);
                form.MainLoop();
                Application.DoEvents();
            }
        }

        /// <summary>A key of Key.cfg held for one frame, then let go for one.</summary>
        public static void Press(params Keys[] keys)
        {
            foreach (Keys k in keys)
            {
                Hold(k, true);
                Frames(1);
                Hold(k, false);
                Frames(1);
            }
        }

        /// <summary>A WM_KEYDOWN or WM_KEYUP of the form, through the program's message filters.</summary>
        public static void Hold(Keys k, bool down)
        {
            Message m = Message.Create(form.Handle, down ? 0x100 : 0x101, (IntPtr)(int)k, IntPtr.Zero);
            Application.FilterMessage(ref m);
        }

        public static object Get(object o, string name)
        {
            Type t = o as Type ?? o.GetType();
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any);
                if (f != null) return f.GetValue(o is Type ? null : o);
                PropertyInfo p = t.GetProperty(name, Any);
                if (p != null) return p.GetValue(o is Type ? null : o);
            }
            throw new MissingMemberException(name);
        }

        public static void Set(object o, string name, object value)
        {
            Type t = o as Type ?? o.GetType();
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any);
                if (f != null) { f.SetValue(o is Type ? null : o, value); return; }
            }
            throw new MissingMemberException(name);
        }

        public static object Invoke(object o, string name, params object[] args)
        {
            Type t = o as Type ?? o.GetType();
            for (; t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, Any);
                if (m != null) return m.Invoke(o is Type ? null : o, args);
            }
            throw new MissingMethodException(name);
        }

        public static string State(object scene) { return Get(scene, "state").ToString(); }

        public static bool Playing(object bgm) { return (bool)Get(Get(bgm, "music"), "Playing"); }
    }
}

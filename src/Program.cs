/*
 * Starts the game. It sets the working directory to the executable's folder so the relative
 * resource and data paths used elsewhere resolve there. It then creates the main form, runs the
 * setup steps in order, shows the form, and runs frames until the window is closed.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace AltaZa
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Directory.SetCurrentDirectory(Application.StartupPath);
            using (MainForm frm = new MainForm())
            {

                BaseCharactor.BaseInitialize();

                try
                {
                    //キーコンフィグ開始
                    frm.LoadKeyConfig();
                    //Direct3Dの初期化
                    frm.InitializeDirect3D();

                    try
                    {
                        //入力デバイスの初期化
                        frm.CreateInputDevice();
                    }
                    catch
                    {
                        // An input or resource setup failure is reported and returns from Main,
                        // skipping the loop; the using block still disposes the form.
                        MessageBox.Show("DirectInputの初期化でエラーが発生しました");

                        return;
                    }

                    //リソースの初期化
                    try
                    {
                        frm.InitializeResource("");
                    }
                    catch
                    {
                        MessageBox.Show("(^q^)");

                        return;
                    }
                    //シーンの初期化
                    frm.InitializeScene();

                }
                catch (Exception se)
                {
                    // Other setup errors are only reported; the form is still shown and the loop
                    // still runs.
                    MessageBox.Show(se.Message);
                }
                try
                {
                    //画面表示
                    frm.Show();
                }

                catch
                {
                    MessageBox.Show("対象となるフォームが存在しません");
                }

                // Created becomes false once the window is destroyed; DoEvents lets the form
                // handle input and close messages between frames.
                while (frm.Created)
                {
                    frm.MainLoop();
                    Application.DoEvents();
                }
                frm.Dispose();
            }
        }
    }
}

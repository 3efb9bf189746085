/*
 * Starts a floor station. It loads the app context and stops with exit code 1 if no server URL is
 * set. Otherwise it points the RPC client at that server and shows a login dialog. After a
 * successful login it saves the context, finds the station form for the user's role through
 * Stations.Create and runs it. It returns 0 once that form closes, and 1 when the URL, the login
 * or the station lookup fails.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BO.Utils;
using Forks.JsonRpc.Client;

namespace ButcherClient
{
    /// <summary>
    /// The floor programs' start: reads ButcherClient.xml (server URL, local database), logs in, and
    /// runs the station form whose RoleName is the user's role.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main()
        {
            Application.EnableVisualStyles();
            // CatchException sends UI-thread exceptions to ThreadException, whose handler only
            // shows the message, so the program keeps running.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (sender, e) => MessageBox.Show(e.Exception.Message, "错误");
            var context = ButcherAppContext.Context;
            // An empty or missing URL ends the run: the context is saved first, and the message
            // names ConfigPath and the setting to fill in.
            if (string.IsNullOrEmpty(context.UrlConfig.ServerUrl))
            {
                context.Save();
                MessageBox.Show("请在 " + ButcherAppContext.ConfigPath + " 中设置服务器地址 (UrlConfig/ServerUrl)", "配置");
                return 1;
            }
            RpcFacade.Init(context.UrlConfig.ServerUrl, "ButcherClient");
            // Only a successful Login gives OK; closing the dialog returns another result and exit
            // code 1.
            if (ShowLogin(context.UserConfig.UserName) != DialogResult.OK)
                return 1;
            context.Save();
            // Null means no station type's RoleName matched any of the user's comma-separated
            // roles.
            var station = Stations.Create(context.UserConfig.Role);
            if (station == null)
            {
                MessageBox.Show("没有角色“" + context.UserConfig.Role + "”的工位程序", "登录");
                return 1;
            }
            // Blocks until the station form closes.
            Application.Run(station.Generate());
            return 0;
        }

        private static DialogResult ShowLogin(string userName)
        {
            var font = new Font("宋体", 15F);
            var name = new TextBox { Text = userName, Width = 220, Font = font };
            var password = new TextBox { UseSystemPasswordChar = true, Width = 220, Font = font };
            var ok = new Button { Text = "登录", Size = new Size(120, 50), Font = font };
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(20) };
            table.Controls.Add(new Label { Text = "用户名：", AutoSize = true, Font = font }, 0, 0);
            table.Controls.Add(name, 1, 0);
            table.Controls.Add(new Label { Text = "密码：", AutoSize = true, Font = font }, 0, 1);
            table.Controls.Add(password, 1, 1);
            table.Controls.Add(ok, 1, 2);
            // AcceptButton lets Enter run the same login click.
            using (var form = new Form { Text = "登录", ClientSize = new Size(420, 220), StartPosition = FormStartPosition.CenterScreen, AcceptButton = ok })
            {
                form.Controls.Add(table);
                // The name is trimmed but the password is not. A failed Login leaves the dialog
                // open with the error, so the user can retry. On success, setting DialogResult
                // closes the form.
                ok.Click += (sender, e) =>
                {
                    try
                    {
                        LoginRpcUtil.Login(name.Text.Trim(), password.Text);
                        form.DialogResult = DialogResult.OK;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "登录失败");
                    }
                };
                return form.ShowDialog();
            }
        }
    }
}

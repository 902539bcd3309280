/*
 * Test helpers. AppData moves the program's stored data aside for the run (and back after it),
 * so every test starts from the folders it makes itself. Ui clicks through the real windows and
 * answers the modal windows they open: message boxes by a button, other windows by a handler.
 */
using System.Reflection;
using QuanoTro.Controllers;
using QuanoTro.Helpers;
using QuanoTro.Models;
using Timer = System.Windows.Forms.Timer;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuanoTro.Tests
{
    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppData> { }

    public class AppData : IDisposable
    {
        public static readonly string UserFolder =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "QuanoTro");
        static readonly string[] Folders = { AppPathHelper.DataFolder, UserFolder };

        public AppData()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            foreach (var f in Folders)
                if (Directory.Exists(f) && !Directory.Exists(f + ".before-tests"))
                    Directory.Move(f, f + ".before-tests");
        }

        public static void Reset()
        {
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
            foreach (var f in Folders)
                if (Directory.Exists(f)) Directory.Delete(f, true);
        }

        public void Dispose()
        {
            Reset();
            foreach (var f in Folders)
                if (Directory.Exists(f + ".before-tests")) Directory.Move(f + ".before-tests", f);
        }
    }

    public static class Ui
    {
        /// <summary>
        /// Runs action; each message box it opens is recorded and closed with the button named
        /// reply, and each other new window is handed to window (closed when there is none).
        /// </summary>
        public static List<string> Run(Action action, string reply = "OK", Action<Form>? window = null)
        {
            var seen = new List<string>();
            var handled = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (var f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!f.Visible || !handled.Add(f)) continue;
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        seen.Add((string)Field(f, "msgbox_text"));
                        f.BeginInvoke(new Action(() => f.Controls.OfType<Button>().First(b => b.Text == reply).PerformClick()));
                    }
                    else if (window != null) window(f);
                    else f.BeginInvoke(new Action(f.Close));
                }
            };
            timer.Start();
            try { action(); } finally { timer.Dispose(); }
            return seen;
        }

        public static void WaitFor(Func<bool> done, int ms = 8000)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (!done() && DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(20); }
            Assert.True(done(), "timed out");
        }

        public static T Show<T>(T form) where T : Form
        {
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static object Field(object o, string name)
        {
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
                if (f != null) return f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        public static T Field<T>(object o, string name) => (T)Field(o, name);

        public static IEnumerable<Control> All(Control root) =>
            root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        public static Button Button(Control root, string text, int index = 0) =>
            All(root).OfType<Button>().Where(b => b.Text == text).ElementAt(index);

        /// <summary>Answers an open or save file dialog with path.</summary>
        public static Action<Form> FileAnswer(string path) => f =>
        {
            All(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            f.BeginInvoke(new Action(() => All(f).OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick()));
        };

        /// <summary>Shows a view inside a window, the way MainForm.LoadView does.</summary>
        public static Form Host(Form view)
        {
            var host = new Form { Size = new Size(980, 640) };
            view.TopLevel = false;
            view.Dock = DockStyle.Fill;
            host.Controls.Add(view);
            view.Show();
            return Show(host);
        }

        /// <summary>Raises a protected On... event method, as a user's click or double-click does.</summary>
        public static void Raise(Control c, string method, EventArgs e) =>
            c.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });

        /// <summary>A stored company profile with a solid orange 16 px PNG logo.</summary>
        public static AppController StoredCompany()
        {
            var logo = Path.Combine(Path.GetTempPath(), "acme-logo.png");
            using (var bmp = new Bitmap(16, 16))
            {
                using (var g = Graphics.FromImage(bmp)) g.Clear(Color.Orange);
                bmp.Save(logo, System.Drawing.Imaging.ImageFormat.Png);
            }
            var app = new AppController();
            app.Initialize();
            app.CompanyController.Save(new CompanyInfo { Name = "Acme Castings", Phone = "9876543210", Address = "Plot 7, MIDC, Pune", LogoPath = logo });
            return app;
        }
    }
}

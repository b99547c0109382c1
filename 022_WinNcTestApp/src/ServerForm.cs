/*
 * Builds a property grid and six buttons in the constructor, routes each button's Click and the
 * form's FormClosing to a virtual hook, then calls the virtual Init. Subclasses override the hooks
 * for their own data. Layout is recomputed from ClientSize on every Resize once Init has
 * subscribed.
 */
using System;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Property grid editor of server data with Apply, file and XML load/save and Close buttons.
    /// The controls exist before Init runs; the subclass builds its content in Init and calls
    /// base.Init last, which lays the controls out and follows later resizes.
    /// </summary>
    public class ServerForm : Form
    {
        protected AbstractServer _server;

        protected PropertyGrid _propertyGrid;
        protected Button button_OK;
        protected Button button_Load;
        protected Button button_Save;
        protected Button button_Close;
        protected Button button_Load_xml;
        protected Button button_Save_xml;

        public ServerForm(AbstractServer server)
        {
            _server = server;

            _propertyGrid = new PropertyGrid();
            _propertyGrid.Name = "_propertyGrid";
            // The lambdas call the virtual hooks, so a subclass override runs on click without
            // rewiring the buttons.
            button_OK = CreateButton("button_OK", "Применить", delegate { Apply(); });
            button_Load = CreateButton("button_Load", "Загрузить ...", delegate { LoadFromFile(); });
            button_Save = CreateButton("button_Save", "Сохранить ...", delegate { SaveToFile(); });
            button_Load_xml = CreateButton("button_Load_xml", "Загрузить xml ...", delegate { LoadFromXml(); });
            button_Save_xml = CreateButton("button_Save_xml", "Сохранить xml ...", delegate { SaveToXml(); });
            button_Close = CreateButton("button_Close", "Закрыть окно", delegate { Close(); });
            Controls.Add(_propertyGrid);

            ClientSize = new System.Drawing.Size(792, 566);
            StartPosition = FormStartPosition.CenterScreen;
            FormClosing += delegate { OnClose(); };

            // Init is virtual and called from the base constructor, so an override runs before the
            // subclass constructor body; it sees only field initializers and what this constructor
            // has set.
            Init();
        }

        protected Button CreateButton(string name, string text, EventHandler click)
        {
            Button b = new Button();
            b.Name = name;
            b.Text = text;
            // The grid is added after the buttons, so Controls.Count gives the buttons tab order 0
            // to 5 in creation order.
            b.TabIndex = Controls.Count;
            b.Click += click;
            Controls.Add(b);
            return b;
        }

        protected virtual void Init()
        {
            // An override that skips base.Init gets neither the initial layout nor resize
            // handling.
            Resize += delegate { ReallocateControls(); };
            ReallocateControls();
        }

        /// <summary>
        /// The grid fills everything above a row of six buttons; Close takes what the other five
        /// leave.
        /// </summary>
        protected virtual void ReallocateControls()
        {
            int w = ClientSize.Width;
            int h = ClientSize.Height;
            // The buttons have a fixed height of 20 px; the grid gets the rest of the height.
            int hb = 20;

            _propertyGrid.SetBounds(0, 0, w, h - hb, BoundsSpecified.All);

            int x = 0;
            // Width 800 gives dwb 133, so the five buttons end at x = 665 and Close is 135 wide,
            // absorbing the remainder of the division.
            int dwb = w / 6;
            foreach (Button b in new Button[] { button_OK, button_Load, button_Save, button_Load_xml, button_Save_xml })
            {
                b.SetBounds(x, h - hb, dwb, hb, BoundsSpecified.All);
                x += dwb;
            }
            button_Close.SetBounds(x, h - hb, w - x, hb, BoundsSpecified.All);
        }

        /// <summary>
        /// Callable from any thread.
        /// </summary>
        protected virtual void SafeRefresh()
        {
            if (InvokeRequired)
            {
                // From another thread the refresh is queued on the UI thread and the caller does
                // not wait for it.
                BeginInvoke(new DlgVoid(_propertyGrid.Refresh));
                return;
            }
            _propertyGrid.Refresh();
        }

        /// <summary>
        /// The base hooks are empty, so a button does nothing unless the subclass overrides its
        /// hook.
        /// </summary>
        protected virtual void Apply()
        {
        }

        protected virtual void OnClose()
        {
        }

        protected virtual void LoadFromFile()
        {
        }

        protected virtual void SaveToFile()
        {
        }

        protected virtual void LoadFromXml()
        {
        }

        protected virtual void SaveToXml()
        {
        }
    }
}

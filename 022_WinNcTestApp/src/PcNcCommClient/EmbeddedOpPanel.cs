/*
 * Hosts a virtual operator panel as a form, with a row of M-key buttons across the top half and a
 * row of F-key buttons plus an info label across the bottom half, each wrapped in an MKeyButton,
 * FKeyButton or InfoString object. After construction the key lists are empty, so Init must run
 * next to store the server and create the controls; until then the layout and update methods
 * return early. The update methods apply key state by index, and ShowPanel copies the server's
 * panel data into every key before showing the form. A mouse-down on any button sends a key press
 * to the server. Closing tears down the key data and nulls the lists, after which every method
 * that checks them returns early.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PcNcCommClient
{
    public partial class EmbeddedOpPanel : Form, EvvaVo.IOpPanel
    {
        /// <summary>
        /// Assigned by Init and read by ShowPanel and by both mouse-down handlers when sending
        /// keys.
        /// </summary>
        protected EvvaVo.AbstractServer server = null;
        /// <summary>
        /// Replaced by the server's own OpPanelData on each ShowPanel, and set to null by Destroy.
        /// </summary>
        protected EvvaVo.OpPanelData panelData = new EvvaVo.OpPanelData();

        /// <summary>
        /// Init fills these lists in index order, so entry i is key i. Layout and updates only
        /// proceed once each list holds at least the full key count.
        /// </summary>
        internal List<FKeyButton> fkeyButtonList;
        internal List<MKeyButton> mkeyButtonList;
        internal InfoString infoString;

        /// <summary>
        /// Set by ShowPanel and cleared by HidePanel, so HidePanel does nothing when the panel was
        /// never shown.
        /// </summary>
        private bool _isVisible = false;
        public event EventHandler<EventArgs> OnExit;

        private Label label;
        /// <summary>
        /// Only stored and returned by CanMultiClick; nothing else in this class reads it.
        /// </summary>
        private bool _canMC = false;

        public EmbeddedOpPanel()
        {
            InitializeComponent();

            fkeyButtonList = new List<FKeyButton>();
            mkeyButtonList = new List<MKeyButton>();

            EvvaVo.PcNcDebugConstants.TracePanelsInfo("EmbeddedOpPanel created");
        }

        private void OpVirtualPanel_Load(object sender, EventArgs e)
        {
            // On a normal Load the lists exist but are empty if Init has not yet run, and
            // ReallocateControls then returns without placing anything.
            if (fkeyButtonList == null || mkeyButtonList == null)
                return;

            ReallocateControls();
        }

        private void OpVirtualPanel_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (OnExit != null)
            {
                // Subscribers are notified before the key objects are destroyed, so they can still
                // reach them. The event arguments are passed as null.
                OnExit(this, null);
            }


            if (fkeyButtonList != null && fkeyButtonList.Count > 0)
            {
                try
                {
                    foreach (FKeyButton o in fkeyButtonList)
                    {
                        // If one DestroyData throws, the remaining buttons in that list are
                        // skipped. The exception is logged and the list is still cleared and
                        // nulled below.
                        o.DestroyData();
                    }
                }
                catch (Exception ex)
                {
                    EvvaVo.Logger.LogException(ex);
                }

                fkeyButtonList.Clear();
                // The list is nulled only when it held entries. If Init never ran, the empty lists
                // stay, and the count checks elsewhere still block use.
                fkeyButtonList = null;
            }

            if (mkeyButtonList != null && mkeyButtonList.Count > 0)
            {
                try
                {
                    foreach (MKeyButton o in mkeyButtonList)
                    {
                        o.DestroyData();
                    }
                }
                catch (Exception ex)
                {
                    EvvaVo.Logger.LogException(ex);
                }

                mkeyButtonList.Clear();
                mkeyButtonList = null;
            }

            EvvaVo.PcNcDebugConstants.TracePanelsInfo("EmbeddedOpPanel closed");
        }

        private void OpVirtualPanel_Resize(object sender, EventArgs e)
        {
            ReallocateControls();
        }

        protected void ReallocateControls()
        {
            // Both rows need their full key count, otherwise indexing below would fail.
            if (mkeyButtonList == null || mkeyButtonList.Count < EvvaVo.PcNcConstants.MKeyCount ||
                fkeyButtonList == null || fkeyButtonList.Count < EvvaVo.PcNcConstants.FKeyCount)
                return;

            int w = this.ClientSize.Width;
            // Each row takes half the client height, with M keys on top (y = 0) and F keys below
            // (y = h).
            int h = this.ClientSize.Height / 2;

            int ofset = 0;
            int step = 0;

            MKeyButton mk = null;
            FKeyButton fk = null;
            System.Drawing.Rectangle rect;

            int i = 0;
            i = 0;
            ofset = 0;
            // The width is split into count + 1 slots, and the extra slot takes whatever is left
            // over. For example, with a width of 514 and 8 keys, step is 514 / 9 = 57, and the
            // last slot starts at 456 with width 58.
            step = (int)(w / (EvvaVo.PcNcConstants.MKeyCount + 1));
            // The loop runs one step past the last key. On that final pass the remainder rectangle
            // is computed but no M control is placed, so the top-right slot stays empty.
            for (i = 0; i <= EvvaVo.PcNcConstants.MKeyCount; i++)
            {
                if (i < EvvaVo.PcNcConstants.MKeyCount)
                {
                    mk = mkeyButtonList[i];
                    // A missing key or button aborts the whole method, so the F row is not laid
                    // out and Invalidate is skipped.
                    if (mk == null || mk.button == null)
                        return;
                }

                if (i == EvvaVo.PcNcConstants.MKeyCount)
                {
                    rect = new System.Drawing.Rectangle(ofset, 0, w - ofset, h);
                }
                else
                {
                    rect = new System.Drawing.Rectangle(ofset, 0, step, h);
                }

                if (i != EvvaVo.PcNcConstants.MKeyCount)
                {
                    mk.button.SetBounds(rect.Left, rect.Top,
                        rect.Width, rect.Height, BoundsSpecified.All);
                }

                ofset += step;
            }

            ofset = 0;
            step = (int)(w / (EvvaVo.PcNcConstants.FKeyCount + 1));
            for (i = 0; i <= EvvaVo.PcNcConstants.FKeyCount; i++)
            {
                if (i < EvvaVo.PcNcConstants.FKeyCount)
                {
                    fk = fkeyButtonList[i];
                    if (fk == null || fk.button == null)
                        return;
                }

                if (i == EvvaVo.PcNcConstants.FKeyCount)
                {
                    rect = new System.Drawing.Rectangle(ofset, h, w - ofset, h);
                }
                else
                {
                    rect = new System.Drawing.Rectangle(ofset, h, step, h);
                }

                // The extra final slot of the bottom row goes to the info label, which absorbs the
                // width lost to integer division.
                if (i == EvvaVo.PcNcConstants.FKeyCount)
                    this.label.SetBounds(rect.Left, rect.Top,
                        rect.Width, rect.Height, BoundsSpecified.All);
                else
                    fk.button.SetBounds(rect.Left, rect.Top,
                        rect.Width, rect.Height, BoundsSpecified.All);

                ofset += step;
            }

            this.Invalidate();
        }

        public void UpdateMSKey(byte mkey_index, byte text_index,
            byte image_index, EvvaVo.KeyStateFlags key_state, int version)
        {
            // Rejects out-of-range indices and calls made before Init or after closing. The
            // version argument is not used.
            if (mkeyButtonList == null || mkeyButtonList.Count < EvvaVo.PcNcConstants.MKeyCount ||
                mkey_index >= EvvaVo.PcNcConstants.MKeyCount)
                return;

            MKeyButton o = null;

            o = mkeyButtonList[mkey_index];
            if (o == null)
                return;

            o.SetKeyParam(text_index, image_index);
            o.SetKeyState(key_state);
        }

        /// <summary>
        /// M and S key updates both go to the same M-key list, so a given index updates the same
        /// button whichever method is called.
        /// </summary>
        public void UpdateMKey(byte mkey_index, byte text_index,
            byte image_index, EvvaVo.KeyStateFlags key_state, int version)
        {
            UpdateMSKey(mkey_index, text_index, image_index, key_state, version);
        }

        public void UpdateSKey(byte mkey_index, byte text_index,
            byte image_index, EvvaVo.KeyStateFlags key_state, int version)
        {
            UpdateMSKey(mkey_index, text_index, image_index, key_state, version);
        }

        public void UpdateFKey(ushort fkey_index,
            ulong down_counter, ulong up_counter,
            EvvaVo.KeyStateFlags key_state, int version)
        {
            if (fkeyButtonList == null || fkeyButtonList.Count < EvvaVo.PcNcConstants.FKeyCount ||
               fkey_index >= EvvaVo.PcNcConstants.FKeyCount)
                return;

            FKeyButton o;

            o = fkeyButtonList[fkey_index];
            if (o == null)
                return;

            if ((key_state & EvvaVo.KeyStateFlags.Pressed) != EvvaVo.KeyStateFlags.Pressed)
            {
                while (down_counter > 0 && up_counter > 0)
                {
                    down_counter--;
                    up_counter--;
                }
            }

            // The state is applied only when it differs from the button's current state, so
            // repeated identical updates are ignored.
            if (o.State != key_state)
            {
                o.SetKeyState(key_state);
            }
        }

        public void UpdateInfoString(byte text_index, byte image_index, int version)
        {
            if (infoString == null)
                return;

            infoString.SetParam(text_index, image_index);
        }

        /// <summary>
        /// The server is stored before the null check, so a null argument still overwrites the
        /// field. Each call appends a full set of new buttons, so a second call would leave the
        /// lists longer than the key count.
        /// </summary>
        public EvvaVo.ErrorCodes Init(EvvaVo.AbstractServer server)
        {
            this.server = server;

            if (this.server == null ||
                fkeyButtonList == null ||
                mkeyButtonList == null)
            {
                return EvvaVo.ErrorCodes.BadArgs;
            }

            if (this.panelData == null)
            {
                this.panelData = new EvvaVo.OpPanelData();
            }

            if (this.panelData == null)
                return EvvaVo.ErrorCodes.BadArgs;

            int i = 0;
            Button b = null;
            MKeyButton mkb = null;
            FKeyButton fkb = null;

            i = 0;
            for (; i < EvvaVo.PcNcConstants.MKeyCount; i++)
            {
                b = new Button();
                if (b == null)
                    return EvvaVo.ErrorCodes.BadArgs;

                this.Controls.Add(b);

                b.Anchor = AnchorStyles.None;
                b.MouseDown += buttonM_MouseDown;

                // The loop index becomes the key index that the mouse-down handler later sends.
                mkb = new MKeyButton(this, b, i);
                if (mkb == null)
                    return EvvaVo.ErrorCodes.BadArgs;

                mkeyButtonList.Add(mkb);

                mkb.UpdateText();
            }

            i = 0;
            for (; i < EvvaVo.PcNcConstants.FKeyCount; i++)
            {
                b = new Button();
                if (b == null)
                    return EvvaVo.ErrorCodes.BadArgs;

                this.Controls.Add(b);

                b.Anchor = AnchorStyles.None;
                b.MouseDown += buttonF_MouseDown;

                fkb = new FKeyButton(this, b, i);
                if (fkb == null)
                    return EvvaVo.ErrorCodes.BadArgs;

                fkeyButtonList.Add(fkb);

                fkb.UpdateText();
            }

            //label
            this.label = new System.Windows.Forms.Label();
            // The info label is created only after both key rows, so ReallocateControls can use it
            // once the lists are complete.
            if (this.label == null)
                return EvvaVo.ErrorCodes.BadArgs;

            this.Controls.Add(this.label);

            this.label.Anchor = AnchorStyles.None;

            infoString = new InfoString(this, this.label);

            infoString.UpdateText();

            return EvvaVo.ErrorCodes.NoError;
        }

        private void buttonM_MouseDown(object sender, MouseEventArgs e)
        {
            Button nc_button = sender as Button;
            if (nc_button == null)
                return;

            MKeyButton nc_mkey_tag = nc_button.Tag as MKeyButton;
            if (nc_mkey_tag == null)
                return;

            // The handler reads the wrapper from the button's Tag and sends its Index. Buttons
            // whose Tag is not an MKeyButton send nothing.
            EvvaVo.ControlPanelUtilites.SendMKey(server, (uint)nc_mkey_tag.Index, true, true);
        }

        private void buttonF_MouseDown(object sender, MouseEventArgs e)
        {
            Button nc_button = sender as Button;
            if (nc_button == null)
                return;

            FKeyButton nc_fkey_tag = nc_button.Tag as FKeyButton;
            if (nc_fkey_tag == null)
                return;

            // The F key's Number is sent minus one, unlike M keys, which send Index directly.
            EvvaVo.ControlPanelUtilites.SendFKey(
                server, (uint)(nc_fkey_tag.Number - 1), true, true);
        }

        public EvvaVo.NcPanelKind Kind
        {
            get
            {
                return EvvaVo.NcPanelKind.Embedded;
            }
        }

        public bool CanMultiClick
        {
            get { return _canMC; }
            set { _canMC=value; }
        }

        public EvvaVo.AbstractServer Server
        {
            get { return this.server; }
        }

        public void ShowPanel()
        {
            // Under Mono, both ShowPanel and HidePanel do nothing.
            if(EvvaVo.OSUtilites.IsRunningMono())
            {
                return;
            }

            // Reading Handle creates the native window if it does not exist yet. The remaining
            // checks require Init to have completed.
            if (this.Handle == IntPtr.Zero ||
                this.server == null ||
                fkeyButtonList == null || fkeyButtonList.Count < EvvaVo.PcNcConstants.FKeyCount ||
                mkeyButtonList == null || mkeyButtonList.Count < EvvaVo.PcNcConstants.MKeyCount)
            {
                return;
            }

            // The panel takes the server's current data object on every show, rather than keeping
            // its own copy.
            this.panelData = server.OpPanelData;
            if (this.panelData == null)
                return;

            int i = 0;
            MKeyButton mkb = null;
            FKeyButton fkb = null;

            // Any exception while copying state, for example from key data arrays shorter than the
            // key counts, is logged and the form is not shown.
            try
            {
                i = 0;
                for (; i < EvvaVo.PcNcConstants.MKeyCount; i++)
                {
                    mkb = mkeyButtonList[i];
                    if (mkb != null)
                    {
                        mkb.SetKeyState(this.panelData.MKeyData[i].state);
                        mkb.SetKeyParam(this.panelData.MKeyData[i].text_index, this.panelData.MKeyData[i].image_index);
                    }
                }

                i = 0;
                for (; i < EvvaVo.PcNcConstants.FKeyCount; i++)
                {
                    fkb = fkeyButtonList[i];
                    if (fkb != null)
                    {
                        fkb.SetKeyState(this.panelData.FKeyData[i].cur_state);
                    }
                }

                infoString.SetParam(this.panelData.InfoStringData.text_index,
                    this.panelData.InfoStringData.image_index);

                _isVisible = true;
                this.Show();
            }
            catch (Exception ex)
            {
                EvvaVo.Logger.LogException(ex);
            }
        }

        public void HidePanel()
        {
            if (EvvaVo.OSUtilites.IsRunningMono())
                return;

            // Hiding is skipped unless ShowPanel reached the point of marking the panel visible.
            if (!_isVisible)
                return;

            if (this.Handle == IntPtr.Zero)
                return;

            _isVisible = false;
            this.Hide();
        }

        public void Destroy()
        {
            // The panel data is dropped immediately. When called from another thread, Close is
            // queued to the UI thread with BeginInvoke and runs later, so FormClosing (OnExit and
            // key teardown) happens after this method returns.
            this.panelData = null;

            if (this.InvokeRequired)
            {
                EvvaVo.DlgVoid safeDelegate = new EvvaVo.DlgVoid(this.Close);
                this.BeginInvoke(safeDelegate);
            }
            else
                this.Close();
        }
    }
}

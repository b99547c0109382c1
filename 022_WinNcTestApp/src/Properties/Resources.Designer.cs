namespace WinNcTestApp.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("WinNcTestApp.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static global::System.Drawing.Bitmap PosVelSimple
        {
            get
            {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("PosVelSimple", resourceCulture)));
            }
        }

        internal static global::System.Drawing.Bitmap PosVelPid
        {
            get
            {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("PosVelPid", resourceCulture)));
            }
        }

        internal static global::System.Drawing.Bitmap PosSimple
        {
            get
            {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("PosSimple", resourceCulture)));
            }
        }

        internal static global::System.Drawing.Bitmap PosPid
        {
            get
            {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("PosPid", resourceCulture)));
            }
        }

        internal static global::System.Drawing.Bitmap None
        {
            get
            {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("None", resourceCulture)));
            }
        }

        internal static string helpM
        {
            get
            {
                return ResourceManager.GetString("helpM", resourceCulture);
            }
        }

        internal static string helpG
        {
            get
            {
                return ResourceManager.GetString("helpG", resourceCulture);
            }
        }

        internal static string helpS3
        {
            get
            {
                return ResourceManager.GetString("helpS3", resourceCulture);
            }
        }
    }
}

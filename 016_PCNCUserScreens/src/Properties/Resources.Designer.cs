namespace PCNCUserScreens.Properties {
    using System.Drawing;
    
    
    /// <summary>
    ///   Provides a strongly-typed, localized resource binding class.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("PCNCUserScreens.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap AxisDeviation {
            get {
                object obj = ResourceManager.GetObject("AxisDeviation", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string BaseForG102 {
            get {
                return ResourceManager.GetString("BaseForG102", resourceCulture);
            }
        }

        internal static string BaseForG103 {
            get {
                return ResourceManager.GetString("BaseForG103", resourceCulture);
            }
        }

        internal static string BaseForG104 {
            get {
                return ResourceManager.GetString("BaseForG104", resourceCulture);
            }
        }

        internal static string BaseForG124 {
            get {
                return ResourceManager.GetString("BaseForG124", resourceCulture);
            }
        }

        internal static string G102 {
            get {
                return ResourceManager.GetString("G102", resourceCulture);
            }
        }

        internal static string G103 {
            get {
                return ResourceManager.GetString("G103", resourceCulture);
            }
        }

        internal static string G104 {
            get {
                return ResourceManager.GetString("G104", resourceCulture);
            }
        }

        internal static string G124 {
            get {
                return ResourceManager.GetString("G124", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap JogAxis1 {
            get {
                object obj = ResourceManager.GetObject("JogAxis1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap JogAxis2 {
            get {
                object obj = ResourceManager.GetObject("JogAxis2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string O9987 {
            get {
                return ResourceManager.GetString("O9987", resourceCulture);
            }
        }
        
        internal static string O9988 {
            get {
                return ResourceManager.GetString("O9988", resourceCulture);
            }
        }
        
        internal static string O9989 {
            get {
                return ResourceManager.GetString("O9989", resourceCulture);
            }
        }

        internal static byte[] ProbeCalibration {
            get {
                object obj = ResourceManager.GetObject("ProbeCalibration", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ProbeLengthX {
            get {
                object obj = ResourceManager.GetObject("ProbeLengthX", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ProbeLengthY {
            get {
                object obj = ResourceManager.GetObject("ProbeLengthY", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ProbeLengthZ {
            get {
                object obj = ResourceManager.GetObject("ProbeLengthZ", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RadiusOfBall {
            get {
                object obj = ResourceManager.GetObject("RadiusOfBall", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string RestForG102 {
            get {
                return ResourceManager.GetString("RestForG102", resourceCulture);
            }
        }

        internal static string RestForG103 {
            get {
                return ResourceManager.GetString("RestForG103", resourceCulture);
            }
        }

        internal static string RestForG104 {
            get {
                return ResourceManager.GetString("RestForG104", resourceCulture);
            }
        }

        internal static string RestForG124 {
            get {
                return ResourceManager.GetString("RestForG124", resourceCulture);
            }
        }
    }
}

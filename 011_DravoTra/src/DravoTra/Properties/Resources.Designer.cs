namespace DravoTra.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DravoTra.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap Angle {
            get {
                object obj = ResourceManager.GetObject("Angle", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ArrowRight {
            get {
                object obj = ResourceManager.GetObject("ArrowRight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ArrowTop {
            get {
                object obj = ResourceManager.GetObject("ArrowTop", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Axis {
            get {
                object obj = ResourceManager.GetObject("Axis", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Axis3 {
            get {
                object obj = ResourceManager.GetObject("Axis3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Centr_Box {
            get {
                object obj = ResourceManager.GetObject("Centr_Box", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] CommonEndMill {
            get {
                object obj = ResourceManager.GetObject("CommonEndMill", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CommonEndMillPng {
            get {
                object obj = ResourceManager.GetObject("CommonEndMillPng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ConfigFiles {
            get {
                return ResourceManager.GetString("ConfigFiles", resourceCulture);
            }
        }
        
        internal static byte[] Drill {
            get {
                object obj = ResourceManager.GetObject("Drill", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap DrillPng {
            get {
                object obj = ResourceManager.GetObject("DrillPng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] GrindingTools {
            get {
                object obj = ResourceManager.GetObject("GrindingTools", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap GrindingToolsPng {
            get {
                object obj = ResourceManager.GetObject("GrindingToolsPng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap H_6_8 {
            get {
                object obj = ResourceManager.GetObject("H_6_8", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap H1_Box {
            get {
                object obj = ResourceManager.GetObject("H1_Box", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap H1_Box1 {
            get {
                object obj = ResourceManager.GetObject("H1_Box1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap H2_Box {
            get {
                object obj = ResourceManager.GetObject("H2_Box", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap H2_Box1 {
            get {
                object obj = ResourceManager.GetObject("H2_Box1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap H3_Box {
            get {
                object obj = ResourceManager.GetObject("H3_Box", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap H3_Box1 {
            get {
                object obj = ResourceManager.GetObject("H3_Box1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap H4_Box {
            get {
                object obj = ResourceManager.GetObject("H4_Box", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap H4_Box1 {
            get {
                object obj = ResourceManager.GetObject("H4_Box1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap H5_7 {
            get {
                object obj = ResourceManager.GetObject("H5_7", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap H5_Box {
            get {
                object obj = ResourceManager.GetObject("H5_Box", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap H5_Box1 {
            get {
                object obj = ResourceManager.GetObject("H5_Box1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap H6_Box {
            get {
                object obj = ResourceManager.GetObject("H6_Box", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap H6_Box1 {
            get {
                object obj = ResourceManager.GetObject("H6_Box1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap H7_Box {
            get {
                object obj = ResourceManager.GetObject("H7_Box", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap H7_Box1 {
            get {
                object obj = ResourceManager.GetObject("H7_Box1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap H8_Box {
            get {
                object obj = ResourceManager.GetObject("H8_Box", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap H8_Box1 {
            get {
                object obj = ResourceManager.GetObject("H8_Box1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap HorizontalLine {
            get {
                object obj = ResourceManager.GetObject("HorizontalLine", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] MillingCutters {
            get {
                object obj = ResourceManager.GetObject("MillingCutters", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Null {
            get {
                object obj = ResourceManager.GetObject("Null", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap NullPng {
            get {
                object obj = ResourceManager.GetObject("NullPng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] ProbeTool {
            get {
                object obj = ResourceManager.GetObject("ProbeTool", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ProbeToolPng {
            get {
                object obj = ResourceManager.GetObject("ProbeToolPng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string SaveConfigError {
            get {
                return ResourceManager.GetString("SaveConfigError", resourceCulture);
            }
        }
        
        internal static byte[] special {
            get {
                object obj = ResourceManager.GetObject("special", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SpecialPng {
            get {
                object obj = ResourceManager.GetObject("SpecialPng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] TurningTools {
            get {
                object obj = ResourceManager.GetObject("TurningTools", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TurningToolsPng {
            get {
                object obj = ResourceManager.GetObject("TurningToolsPng", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap VerticalLine {
            get {
                object obj = ResourceManager.GetObject("VerticalLine", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}

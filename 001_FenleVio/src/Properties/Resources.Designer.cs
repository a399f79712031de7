namespace FenleVio.Properties {
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Resources;
    
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture = null;
        
        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)                    
                    resourceMan = new System.Resources.ResourceManager("FenleVio.Properties.Resources", typeof (Resources).Assembly);
                
				return resourceMan;
            }
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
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
        
        internal static System.Drawing.Bitmap CHART1 => (System.Drawing.Bitmap) ResourceManager.GetObject("CHART1", resourceCulture);
        
        internal static System.Drawing.Bitmap CHART2 => (System.Drawing.Bitmap) ResourceManager.GetObject("CHART2", resourceCulture);
        
        internal static System.Drawing.Bitmap GO => (System.Drawing.Bitmap) ResourceManager.GetObject("GO", resourceCulture);
        
        internal static System.Drawing.Bitmap Refresh => (System.Drawing.Bitmap) ResourceManager.GetObject("Refresh", resourceCulture);
        
        internal static System.Drawing.Bitmap ScrollBottom => (System.Drawing.Bitmap) ResourceManager.GetObject("ScrollBottom", resourceCulture);
        
        internal static System.Drawing.Bitmap ScrollDown => (System.Drawing.Bitmap) ResourceManager.GetObject("ScrollDown", resourceCulture);
        
        internal static System.Drawing.Bitmap ScrollDownScreen => (System.Drawing.Bitmap) ResourceManager.GetObject("ScrollDownScreen", resourceCulture);
        
        internal static System.Drawing.Bitmap ScrollTop => (System.Drawing.Bitmap) ResourceManager.GetObject("ScrollTop", resourceCulture);
        
        internal static System.Drawing.Bitmap ScrollUp => (System.Drawing.Bitmap) ResourceManager.GetObject("ScrollUp", resourceCulture);
        
        internal static System.Drawing.Bitmap ScrollUpScreen => (System.Drawing.Bitmap) ResourceManager.GetObject("ScrollUpScreen", resourceCulture);
        
        internal static System.Drawing.Bitmap STOP => (System.Drawing.Bitmap) ResourceManager.GetObject("STOP", resourceCulture);
    }
}

/*
 * Gives typed access to this assembly's embedded resources. A single ResourceManager is created on
 * first use and bound to the "AlbumMaker.Properties.Resources" resources in this assembly.
 * Culture, when set, overrides the culture used for every lookup, and spliter fetches a bitmap
 * through that manager.
 */
namespace AlbumMaker.Properties
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    public class Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Created lazily on the first read and then reused. There is no lock, so two
                // threads arriving at the same time could each build a manager, and the last one
                // assigned is kept.
                if ((object.ReferenceEquals(resourceMan, null)))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AlbumMaker.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                // Null by default; ResourceManager then falls back to the current UI culture.
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static System.Drawing.Bitmap spliter
        {
            get
            {
                // GetObject returns null for a missing resource, and the cast passes that null
                // through to the caller.
                object obj = ResourceManager.GetObject("spliter", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}

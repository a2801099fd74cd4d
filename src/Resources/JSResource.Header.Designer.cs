namespace Resources {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    ///   The class's header and its members before "Online_" that the code reads; the other
    ///   members are in JSResource.Designer.cs (Online_ to PCWeb_SetFilterPane_None),
    ///   JSResource.PCWebSetFilterPaneToScripts.Designer.cs, JSResource.SearchToTopologyDescription.Designer.cs
    ///   and JSResource.TopologyDesignerToEnd.Designer.cs.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal partial class JSResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal JSResource() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Resources.JSResource", typeof(JSResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter a graph name..
        /// </summary>
        internal static string ErrorMessageGraphName {
            get {
                return ResourceManager.GetString("ErrorMessageGraphName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A graph with this name already exists..
        /// </summary>
        internal static string ErrorMessageGraphNameAlreadyExists {
            get {
                return ResourceManager.GetString("ErrorMessageGraphNameAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The graph name contains characters that are not allowed..
        /// </summary>
        internal static string ErrorMessageGraphNameInvalid {
            get {
                return ResourceManager.GetString("ErrorMessageGraphNameInvalid", resourceCulture);
            }
        }
    }
}

#pragma warning disable 1591

namespace PrivaVel.Droid {
    
    
    /// <summary>
    /// Class containing all compile-time generated Android resource ids.
    /// </summary>
    public partial class Resource {
        
        /// <summary>
        /// Resource style declarations.
        /// </summary>
        public partial class Style {
            
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
        }
    }
}
#pragma warning restore 1591

/*
 * Marker attribute with one settable Conditional flag and no behavior.
 */
namespace ManagementBase {
	public class PreserveAttribute : System.Attribute {
		public bool Conditional {
			get;
			set;
		}
	}
}

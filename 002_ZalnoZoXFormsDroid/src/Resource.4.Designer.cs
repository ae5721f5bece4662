#pragma warning disable 1591

namespace ZalnoZo.XForms.Droid {
	public partial class Resource {

		public partial class Style {
			static Style()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private Style() {}
		}
	}
}

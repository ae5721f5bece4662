#pragma warning disable 1591

namespace ZalnoZo.XForms.Droid {
	
	
	/// <summary>
	///  <para>    Automatically generated and exposed container for resources, mapping XML identifiers from Android, Acr.UserDialogs</para>
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
	}
}
#pragma warning restore 1591

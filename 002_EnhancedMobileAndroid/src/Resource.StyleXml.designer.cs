namespace Enhanced.Mobile.Android {
	public partial class Resource {
		
		public partial class Style {
			
			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style()
			{
			}
		}
		
		public partial class Xml {
			
			// aapt resource value: 0x7f070000
			public const int chart_palettes_dark_selected = 2131165184;
			
			// aapt resource value: 0x7f070001
			public const int chart_palettes_default_dark = 2131165185;
			
			// aapt resource value: 0x7f070002
			public const int chart_palettes_default_light = 2131165186;
			
			// aapt resource value: 0x7f070003
			public const int chart_palettes_light_selected = 2131165187;
			
			// aapt resource value: 0x7f070004
			public const int Empty = 2131165188;
			
			// aapt resource value: 0x7f070005
			public const int filepaths = 2131165189;
			
			// aapt resource value: 0x7f070006
			public const int network_security_config = 2131165190;
			
			// aapt resource value: 0x7f070007
			public const int shortcuts = 2131165191;
			
			// aapt resource value: 0x7f070008
			public const int xamarin_essentials_fileprovider_file_paths = 2131165192;
			
			static Xml()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml()
			{
			}
		}
	}
}

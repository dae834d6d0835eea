#pragma warning disable 1591

namespace FenbeVio {
	
	
	public partial class Resource {
		
		public partial class Animation {
			
			// aapt resource value: 0x7f010000
			public const int fade_in = 2130771968;
			
			static Animation() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animation() {
			}
		}
		
		public partial class Attribute {
			
			static Attribute() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public class Boolean {
			
			// aapt resource value: 0x7f040000
			public const int abc_action_bar_embed_tabs = 2130968576;
			
			// aapt resource value: 0x7f040001
			public const int abc_config_actionMenuItemAllCaps = 2130968577;
			
			// aapt resource value: 0x7f040002
			public const int config_materialPreferenceIconSpaceReserved = 2130968578;
			
			// aapt resource value: 0x7f040003
			public const int mtrl_btn_textappearance_all_caps = 2130968579;
			
			static Boolean() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Boolean() {
			}
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f070000
			public const int film = 2131165184;
			
			// aapt resource value: 0x7f070001
			public const int search_opaque = 2131165185;
			
			static Drawable() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f0b0000
			public const int activity_details = 2131427328;
			
			// aapt resource value: 0x7f0b0001
			public const int activity_main = 2131427329;
			
			static Layout() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
	}
}
#pragma warning restore 1591

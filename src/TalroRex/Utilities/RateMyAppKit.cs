using System.Collections.Generic;
using UnityEngine.Analytics;
using VoxelBusters.NativePlugins;
using TalroRex.Extensions;

namespace TalroRex.Utilities {
	
	// A Wrapper around NPBinding.Utility.RateMyApp to automatically track views and show prompts with further customization
	public class RateMyAppKit {

		public RateMyAppKit() {}
		
		// Ask user to rate App (Apple does not allow a rate my app prompt teasing a yes/no feedback, 
		// so the prompt has to be triggered by a player himself via settings -> rate my app -> rate now 
		// => see mainmenu view for that)
		public void ShowRateMyApp (ShowRateMyAppAnalyticsData analyticsData = null) {
            NPBinding.Utility.RateMyApp.AskForReviewNow ();
            analyticsData.Null(() => {
                analyticsData = new ShowRateMyAppAnalyticsData(true);
            });

            analyticsData.sendShowEvent.If(() => {
#if UNITY_ANALYTICS
                    AnalyticsEvent.Custom ("rate_my_app_manually_shown", analyticsData.showData);
#endif
            });
        }

        public class ShowRateMyAppAnalyticsData {
            public bool sendShowEvent;
            public IDictionary<string, object> showData;

            public ShowRateMyAppAnalyticsData (bool sendShowEvent = true, IDictionary<string, object> showData = null) {
                this.sendShowEvent = sendShowEvent;
                this.showData = showData;
            }
        }
	}
}

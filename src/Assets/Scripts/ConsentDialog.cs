/*
 * Fills a Text field with the consent partners, made from a fixed list of names plus any names in
 * the Kochava partner JSON; Continue reports the user's response to PCGameManager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

namespace Assets.Scripts
{
	public class ConsentDialog : MonoBehaviour
	{
		public Text GDPRPartnerList;

		private void Start()
		{
			var partners = Kochava.Tracker.GetConsentPartnersJson();
			var obj = JSON.Parse(partners);
			GDPRPartnerList.text = parseKochavaPartners(obj);
		}

		// Update is called once per frame
		void Update()
		{

		}

		public void Continue()
		{
			PCGameManager.Instance.ConsentResponded();
		}

		private string parseKochavaPartners(JSONNode partners)
		{
			var list = new List<string>(new string[]
			{
				"Google Adwords",
				"Google Admob",
				"Google Analytics",
				"Google Firebase",
				"Facebook",
				"Kochava",
				"AppLovin",
				"AdColony",
				"MoPub",
				"Amazon Ads",
				"Mixpanel",
				"Game Analytics",
				"Unity",
				"Tapjoy"
			});

			if (partners != null)
			{
				for (var i = 0; i < partners.AsArray.Count; i++)
				{
					string val = partners[i]["name"];
					// Skips a name that contains any name already in the list, including ones
					// added earlier: "MoPub Marketplace" contains "MoPub" and is skipped, while
					// "Pub" is added.
					if (!list.Any(val.Contains))
					{
						list.Add(val);
					}
				}
			}

			// concatenate with ', ' string as divider
			return "Partners: " + string.Join(", ", list.ToArray());
		}
	}
}

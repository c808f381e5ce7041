// Stand-in for the privacy notice's close button: a tap closes the PrivacyPolicy above it.
using UnityEngine;

namespace MIVEFEN.Other.Info
{
	public class PrivacyPolicyCloseButton : MonoBehaviour
	{
		void OnMouseUpAsButton()
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				var policy = t.GetComponent<PrivacyPolicy>();
				if (policy != null)
				{
					policy.Close();
					return;
				}
			}
		}
	}
}

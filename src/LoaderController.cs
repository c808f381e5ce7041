/*
 * Spins loadingObject around its z axis every frame and, when loadingText is set, cycles the text
 * through zero to three trailing dots, one step every DOT_DELAY seconds.
 */
using UnityEngine;

public class LoaderController : MonoBehaviour 
{

	public GameObject loadingObject;
	public TextMesh loadingText;
	
	
	public static readonly float DOT_DELAY = 0.5f; 
 
	private int counter;
	[SerializeField]
	private string LOADING = "Updating leaderboard";
	private float speed = 200.0f;
	private float delay = DOT_DELAY;
	private string dots = string.Empty;
	
	void Update () 
	{
		
		Vector3 euler = loadingObject.transform.localEulerAngles;
		// Scaled by frame time, so at 200 degrees per second and 60 fps each frame turns about 3.3
		// degrees.
		euler.z -= speed * Time.deltaTime;
		loadingObject.transform.localEulerAngles = euler;
		
		if ( loadingText == null )
		{
			return;
		}
		
		delay -= Time.deltaTime;
		
		if ( delay < Mathf.Epsilon )
		{
			counter++;
			// Counter wraps from 3 back to 0, so the text goes from no dots up to three and then
			// starts again.
			if ( counter > 3 )
			{
				counter = 0;
			}
			
			dots = string.Empty;
			for ( int i=0;i<counter; i++ )
			{
				dots += ".";
			}
			
			loadingText.text = LOADING + dots;
			
			delay = DOT_DELAY;
		}
	}
}

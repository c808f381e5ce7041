using UnityEngine;

/// <summary>
/// A paint of the garage: an owned one is chosen at a tap; else a tap previews it and a second
/// tap buys it (GarageController.BuyColor).
/// </summary>
public class ColorButton : Touchable
{
	public GarageController garageController;
	public int id;
	public int price;
	public SpriteRenderer swatch;
	public GameObject lockObject;
	public TextMesh priceText;

	public override void OnTouchUp()
	{
		if (GarageController.CurrentCarInfo.colors[id] || price == 0)
		{
			garageController.SelectColor(id, true);
		}
		else
		{
			garageController.BuyColor(this);
		}
	}

	/// <summary>
	/// Shows the chosen car's paint and whether it is owned.
	/// </summary>
	public void UpdateButton()
	{
		swatch.color = CarsData.instance.cars[GarageController.selectedCarIndex].paintColors[id];
		SetAvailable(GarageController.CurrentCarInfo.colors[id] || price == 0);
	}

	public void SetAvailable(bool available)
	{
		lockObject.SetActive(!available);
		priceText.text = available ? string.Empty : price.ToString();
	}
}

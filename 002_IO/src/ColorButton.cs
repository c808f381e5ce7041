using UnityEngine;

/// <summary>
/// A paint of the garage: a tap previews it, a second tap buys it (GarageController.BuyColor).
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
		garageController.BuyColor(this);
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

/// <summary>
/// Per-wheel data of a car.
/// </summary>
[System.Serializable]
public class WheelData
{
}

/// <summary>
/// Source of the control value that drives a car: -1 to 1, where a positive value turns the tyres
/// so the car goes left and a negative one so it goes right.
/// </summary>
public interface ICarController
{
	float GetControl();

	/// <summary>
	/// Called when the car is destroyed, so the controller can drop what it holds on to.
	/// </summary>
	void Destroy();
}

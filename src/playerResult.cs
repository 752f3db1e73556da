
/// <summary>
/// Holds one player's name, points and whether they died.
/// </summary>
public class playerResult {
	public string name;
	public int point;
	public bool died;

}

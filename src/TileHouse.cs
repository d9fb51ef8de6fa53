/// <summary>
/// A TileLand tile whose own Start and Update methods do nothing.
/// </summary>
public class TileHouse : TileLand
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}

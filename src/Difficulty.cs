/// <summary>
/// One row of difficulty.txt (or of the server's "difficulty_v2"): applies up to ringCount rings.
/// The *Possible fields are percent chances tried in order by RingFactory.
/// </summary>
public class Difficulty
{
    public int ringCount;
    public int offsetY;
    public int lowAngle;
    public int highAngle;
    public float scale;
    public int normalPossible;
    public int movingPossible;
    public int rotationPossible;
    public int falsePossible;
    public int changePossible;
}

/// <summary>
/// Empty base class that the display model types derive from.
/// </summary>
public class BaseModel
{
}

/// <summary>
/// Portrait and landscape orientations with fixed values 0 and 1.
/// </summary>
public enum SSHOrientation
{
    portrait = 0,
    landscape = 1,
}

/// <summary>
/// Contract for objects exposing a readable and writable float Range.
/// </summary>
public interface IFade
{
    float Range { get; set; }
}

/*
 * Attribute holding an IsShow flag; the parameterless constructor leaves it false.
 */
namespace ZenreVex.Core.Tool.Attributes;

public class ShowInUiAttribute: Attribute
{
    public bool IsShow { get; set; }
    public ShowInUiAttribute(bool data)
    {
        IsShow = data;
    }

    public ShowInUiAttribute()
    {
        
    }
}

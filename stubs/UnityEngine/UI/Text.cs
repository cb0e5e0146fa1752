// Stand-in for Unity's UnityEngine.UI.Text: stores its text and alignment.
namespace UnityEngine.UI;

public class Text : Graphic
{
    private string value = "";

    public string text
    {
        get => value;
        set => this.value = value ?? "";
    }

    public TextAnchor alignment { get; set; }
}

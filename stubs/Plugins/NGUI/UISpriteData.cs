// Stand-in for NGUI 3's UISpriteData: one sprite of an atlas, known by its name.
public class UISpriteData
{
    public string name;

    public UISpriteData(string name)
    {
        this.name = name;
    }
}

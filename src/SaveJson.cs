/// <summary>
/// Two plain holders of integer fields: a rectangle with offsets and advance, and a pair with an
/// amount.
/// </summary>
public class SpriteFontVector
{
    public int x;
    public int y;
    
    public int width;
    public int height;
    
    public int xOffset;
    public int yOffset;
    
    public int xAdvance;
}

public class KerningFontVector
{
    public int first;
    public int second;
    public int amount;
}

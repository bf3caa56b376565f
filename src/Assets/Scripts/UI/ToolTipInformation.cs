using System.Collections.Generic;

// What a tool tip shows: title, stat lines, body text and the rarity that colours the title (-1: no rarity)
public class ToolTipInformation
{
    public string title;
    public List<string> lines;
    public string body;
    public int rarity;

    public ToolTipInformation(string title, List<string> lines, string body, int rarity = -1)
    {
        this.title = title;
        this.lines = lines;
        this.body = body;
        this.rarity = rarity;
    }

    public void changeBody(string body)
    {
        this.body = body;
    }
}

// What a Buff is and how many seconds it has left (Buff counts howLong down)
public class BuffInformation
{
    private BuffType type;
    public int howLong;

    public BuffInformation(BuffType type, int howLong)
    {
        this.type = type;
        this.howLong = howLong;
    }

    public BuffType getType()
    {
        return type;
    }
}

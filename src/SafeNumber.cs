/// <summary>
/// An integer kept masked in memory, so a memory scanner does not find the plain value. A class, so
/// copies of a reference share the value. Not serialized: the data holders save it through their
/// plain "Unsafe" fields.
/// </summary>
public class SafeNumber
{
    private static readonly System.Random KeySource = new System.Random();

    private readonly int _key = KeySource.Next();
    private int _masked;

    public SafeNumber(int value)
    {
        Value = value;
    }

    public int Value
    {
        get { return _masked ^ _key; }
        set { _masked = value ^ _key; }
    }

    public int IntValue
    {
        get { return Value; }
        set { Value = value; }
    }

    public static implicit operator SafeNumber(int value)
    {
        return new SafeNumber(value);
    }

    public override string ToString()
    {
        return Value.ToString();
    }
}

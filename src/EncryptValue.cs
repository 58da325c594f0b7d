/// <summary>
/// An int kept in memory XOR-ed with a random mask, so a memory scanner cannot find it by value.
/// The mask changes on every write.
/// </summary>
public class EncryptValue
{
    private static System.Random _random = new System.Random();

    private int _mask;
    private int _masked;

    public EncryptValue()
    {
        SetValue(0);
    }

    public int GetValue()
    {
        return _masked ^ _mask;
    }

    public void SetValue(int v)
    {
        _mask = _random.Next(int.MinValue, int.MaxValue);
        _masked = v ^ _mask;
    }

    public void AddValue(int v)
    {
        SetValue(GetValue() + v);
    }
}

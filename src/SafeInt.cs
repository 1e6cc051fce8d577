/// <summary>
/// An int meant to be guarded in memory; here it is held plainly.
/// </summary>
public class SafeInt
{
	public int Num { get; set; }

	public SafeInt(int num)
	{
		Num = num;
	}

	public override string ToString()
	{
		return Num.ToString();
	}
}

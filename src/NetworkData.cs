/// <summary>
/// Holds the received and transmitted byte counts of one package as plain int properties.
/// </summary>
public class NetworkData
{
	public NetworkData ()
	{
	}

	public int TxBytes { get; set;}
	public int RxBytes { get; set;}

	public override string  ToString ()
	{
		return string.Format ("[NetworkData: TxBytes={0}, RxBytes={1}]", TxBytes, RxBytes);
	}
}

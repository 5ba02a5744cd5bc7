/// <summary>
/// A collection that the equipment's own table gives.
/// </summary>
public class EquipmentCollection : Collection
{
}

/// <summary>
/// An item of a collection round: found like any hidden object, counted towards the collection.
/// </summary>
public class QnHoCollectionItem : QnHoItem
{
}

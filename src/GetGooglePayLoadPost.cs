/// <summary>
/// Body of the payment API's getGooglePayLoad call, written with JsonUtility.ToJson.
/// </summary>
[System.Serializable]
public class GetGooglePayLoadPost
{
    public string userId;
    public int itemId;
    public int price;

    public GetGooglePayLoadPost(string userId, int itemId, int price)
    {
        this.userId = userId;
        this.itemId = itemId;
        this.price = price;
    }
}

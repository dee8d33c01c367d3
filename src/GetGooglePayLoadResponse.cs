/// <summary>
/// Reply of getGooglePayLoad: the developer payload the store purchase carries.
/// </summary>
[System.Serializable]
public class GetGooglePayLoadResponse
{
    public string developerPayLoad;
}

/// <summary>
/// Reply of verifyGooglePayLoad; the verified product id under result is read with MiniJson.
/// </summary>
[System.Serializable]
public class VerifyGooglePayLoadResponse
{
    public bool success;
}

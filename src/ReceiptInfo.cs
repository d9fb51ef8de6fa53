/// <summary>The store's receipt of a purchase, as the game sends it to its server.</summary>
[System.Serializable]
public class ReceiptInfo
{
    public string receiptData;
}

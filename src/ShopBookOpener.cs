/// <summary>
/// Opens the book in shop mode, enables quantity, freshness and a buy button wired to
/// GameController, and disables the select button.
/// </summary>
public class ShopBookOpener : BookOpener
{
    public override void openBook()
    {
        gameController.openBook(this, true);
        gameController.setQuantity(true, gameController.changePlantQuantity);
        gameController.setFreshness(true, gameController.changeFreshness, true);
        gameController.setActivate(false, null, "Wybierz");
        gameController.setAdd(true, gameController.buyPlant, "Kup");
    }
}

/*
 * Shows a paged note on the shared GameController canvas. A click opens the first page, and each
 * page wires the Back and Next buttons to its neighbouring page methods. This forms the chain
 * OnMouseDown, cheatZero, cheatZeroA, cheatOne, cheatTwo, cheatTwoA. The later pages append
 * reference tables produced by GameController. Subclasses reuse the gameController and pressed
 * fields to show single-page notes.
 */
using UnityEngine;

public class Letter : MonoBehaviour{

    /// <summary>
    /// This is assigned only in Start, so every handler here and in subclasses depends on Start
    /// having run first.
    /// </summary>
    protected GameController gameController;
    public Outline outline;
    /// <summary>
    /// It starts true and every click sets it true, so Update turns the outline red only if some
    /// other code clears it.
    /// </summary>
    protected bool pressed = true;

    /// <summary>
    /// This is the first page, so Back is disabled and Next leads to cheatZero. cheatZero's Back
    /// button calls this method, so it also serves as a page callback.
    /// </summary>
    void OnMouseDown(){
        pressed = true;
        string t = "Drogi uczniu,\n"
                    +"\nWyruszyłem na ważną misję od Rady Alchemicznej," +
                    " w związku z czym pracownię pozostawiam w Twoich rękach. " +
                    "Za sobą masz zlecenia. Jeżeli uważasz, że danego zlecenia nie da się " +
                    "wykonać, odłóż je na bok. Nasi zleceniodawcy nie zawsze proszą" +
                    " o eliksiry o realnych właściwościach.\nJeżeli chodzi o samo warzenie," +
                    " na półce przed Tobą jest 5 fiolek, z których możesz korzystać. Możesz" +
                    " zlewać do nich wywary do późniejszego połączenia w kotle. Nieudane wywary" +
                    " opróżniaj tam gdzie zwykle, ale proszę Cię, rób to dopiero jak Ci zabraknie fiolek.\n" +
                    "Udany wywar przelej do fiolki załączonej do zlecenia i bierz się za następne.\n" +
                    "Opisy składników do wywarów znajdziesz w książce na pulpicie i proszę korzystaj" +
                    " z niej, zanim pójdziesz do magazynu, żeby niczego nie pomylić. Nie używaj kręgu" +
                    " do ekstraktowania substancji, chcę jeszcze korzystać z tego stołu po powrocie.\n" +
                    "Po warzeniu pamiętaj, żeby dać miksturę wróżce, żeby określiła jakie ma właściwości. \n" +
                    "NIE ZGADZAJ SIĘ NA ŻADNE PAKTY Z NIĄ, A JUŻ NA PEWNO NIE PRZERYWAJ POD NIĄ KRĘGU." +
                    "\nNa kolejnych kartkach dołączam ściągi z łączenia się efektów.";
        gameController.setCanvas(false, t, false, "");
        // Passing false with a null callback is the pattern used on every page that has no
        // neighbour in that direction.
        gameController.setBack(false, null, "Poprzedni");
        gameController.setNext(true, cheatZero, "Następny");

    }

    /// <summary>
    /// The second page lists the substance abbreviations used by the mixture checks (QA, AS, AL,
    /// OSe, OT, KS, OSi) together with their effects.
    /// </summary>
    public void cheatZero(){
        gameController.setCanvas(false, "Substancje i ich niebezpieczne polaczenia, z opisami Dr. Zlocisza \n" +
        "\nQuirelis Amana (QA)- znany z magazynowania i latwego oddawania energii magicznej.\n" +
        "Antaris Sinna (AS)- wystepuje w licznych ziolach leczniczych.\n" +
        "Antaris Lenna (AL)- znany z dezynfekujacych oraz odtruwajacych wlasciwosci.\n" +
        "Ottara Seona (OSe)- tymczasowe wzmocnienie fizyczne. Powoduje bole po calkowitym" +
        " wyczerpaniu przez organizm.\nOttara Terna (OT)- bardzo silny skladnik wzmacniajacy miesnie." +
        " Po zuzyciu spala miesnie, moze prowadzic do smierci.\nKintris Selani (KS)- lekko poprawia koncentracje" +
        ", tymczasowo podnosi zdolnosci poznawcze, zrecznosc oraz celnosc. Lekka migrena po uzyciu." +
        " Nie zaleca sie czestego stosowania.\nOtteris Sirani (OSi)- slabo znana zasada dzialania." +
        " Pozwala znaczaco przyspieszyc ruchy, jednak oslabia koncentracje.Mowi sie, ze czeste stosowanie " +
        "wyniszcza mozg.",
        false, "");
        gameController.setBack(true, OnMouseDown, "Poprzedni");
        gameController.setNext(true, cheatZeroA, "Następny");
    }

    /// <summary>
    /// The third page lists the dangerous ratios that MixtureState tests for, including the only
    /// allowed KS and OSi mix, 2:3:8:4 with OSe and AL.
    /// </summary>
    public void cheatZeroA(){
        gameController.setCanvas(false, "Niektore skladniki nie wspolgraja ze soba.\nZmieszanie ich w odpowiednich proporcjach"+
        " moze skonczyc sie wybuchem lub skutkami ubocznymi.\nW szczegolnosci nalezy unikac polaczen:\nQA 3:2 OSi - oslabia i" +
        " oglupia. \nAS Al OSe 1:2:1 - gwałtowna reakcja, mnóstwo dymu, kocioł nie do użytku.\n"+
        "QA 2:3 OSi - kwas jak kwas, tylko, ze troche za silny i konczy na ziemi, co mozna wywnioskowac z niepasujacych desek pod nogami.\n"+
        "OSe 4:3 KS - nieprzyjemne odlamki szkla w brzuchu. Naturo, miej Zglibeusza w opiece.\n" +
        "KS OSi - wogole. Zmieszane w probowce zmuszaja do zmiany stolu, zmieszane w zoladku - do zakupu psa przewodnika (jak masz szczescie). " +
        "Jedynym mozliwym polaczeniem KS i OSi jest w proporcji 2:3:8:4 z OSe i AL.\nOT 2:1 KS - chyba, ze potrzebujesz oswietlenia na 3 sekundy. \n" +
        "OT stanowiace ponad 45% roztworu, o ile nie jest to czysty roztwor OT, to darmowy sposob na otwor pod komin. Dobrze, ze juz taki mam.\n" +
        "AL 1:5 QA - trucizna. \nKS 1:1 AL lub ponad 30% OT - bol, przy ktorym poród daje ulge.\n" +
        "OT/OSe 1:1 OSi - spowolnienie. Jak zapali ci sie dom, to pamietaj, ze nie zawsze OSi przyspiesza.",
        false, "");
        gameController.setBack(true, cheatZero, "Poprzedni");
        gameController.setNext(true, cheatOne, "Następny");
    }

    /// <summary>
    /// The fourth page explains how effects combine when an ingredient is added without brewing,
    /// followed by GameController's table text.
    /// </summary>
    public void cheatOne(){
        string q = "Gdy dodajesz nowy skladnik, ale jeszcze nie warzysz, efekty lacza sie w ten sposob:\n"
           +gameController.getTORstring();
        gameController.setCanvas(false, q, false, "");
        gameController.setBack(true, cheatZeroA, "Poprzedni");
        gameController.setNext(true, cheatTwo, "Następny");
    }

    /// <summary>
    /// The fifth page explains that, during brewing, opposing effects settle which one is active,
    /// with minimum, maximum, medium or none as outcomes. The matching table follows.
    /// </summary>
    public void cheatTwo(){
        string q = "Gdy warzysz, efekty przeciwstawne (jak cure i poison) ustalaja, ktory "+
        "z nich bedzie aktywny. Dzieje sie to jak w ponizszej tabeli, gdzie wynik minimum" +
        " oznacza, iz to pierwszy dominuje, maximum, ze drugi, zas medium, tyle, ze to moze" +
        " byc kazdy z nich. None oczywiscie oznacza, ze nie ma aktywnego posrod nich.\n"
        +gameController.getTIMPLstring();
        gameController.setCanvas(false, q, false, "");
        gameController.setBack(true, cheatOne, "Poprzedni");
        gameController.setNext(true, cheatTwoA, "Następny");
    }

    /// <summary>
    /// The last page shows the negation table and then the table that combines the negated effect
    /// with the dominant one. Next is disabled here, which ends the chain.
    /// </summary>
    public void cheatTwoA(){
        string s = "Nastepnie ten niedominujacy sie neguje wg ponizszej tabeli:\n"
        + gameController.getTNOTstring() + "\n" +
        "i zanegowany wchodzi jako druga opcja w reakcje z efektem dominujacym, czego"+
        " wynikiem jest poziom efektu dominujacego:\n"+gameController.getTANDstring();
        gameController.setCanvas(false, s, false, "");
        gameController.setBack(true, cheatTwo, "Poprzedni");
        gameController.setNext(false, null, "Następny");
    }

    /// <summary>
    /// Caches the singleton that every page method and every subclass handler calls through.
    /// </summary>
    void Start(){
        gameController = GameController.Instance;
    }

    // Update is called once per frame
    void Update(){
        // Runs every frame, but only has an effect while pressed is false.
        if(!pressed){
            outline.setColor(Color.red);
        }
    }
}

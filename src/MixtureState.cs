/*
 * Takes a brewing flask through a fixed chain of hazard checks as decoction time grows: Bomb at
 * 10, Smoke at 20, FragmentedBomb at 30, Acid at 40, Flashbang at 50 and PetrolBomb at 60. When a
 * check's test fails, it replaces flask.state with the next check. When a test holds, it shows its
 * message, destroys the cauldron through Claudron.Instance and deletes the flask. A flask that
 * passes every check becomes Decocted, while Stopped does nothing. The tests compare ratios
 * through truncating integer division.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class MixtureState {
    protected GameController gameController;
    /// <summary>
    /// Maps a substance abbreviation such as "KS" to its index in the quantity array t.
    /// </summary>
    protected Dictionary<string, int> map;
    protected Flask flask;

    /// <summary>
    /// Returns true when the mixture in t matches this state's dangerous combination.
    /// </summary>
    public abstract bool test(ref int[] t);

    public abstract void updateState(ref int[] t, float decoctationTime);

    public MixtureState(Flask flask) {
        this.flask = flask;
        gameController = GameController.Instance;
        map = gameController.map;
    }

    // expression / result = how much rounding up, result = expression/t +- rounding
    protected bool around(int expression, int result, int rounding = 1) {
        // The bounds are exclusive, so with the default rounding of 1 only an exact match passes.
        // For example, around(8, 8) is true and around(9, 8) is false, while a rounding of 2 would
        // accept 7 through 9.
        return expression > result - rounding && expression < result + rounding;
    }

    protected void setCanvas(bool hidden, string text){
        // Hiding first releases a prompt that holds the canvas, such as the cauldron's.
        gameController.setCanvas(true, "", false, "");
        gameController.setCanvas(hidden, text, false, "");
    }
}

public class MixtureStateStopped : MixtureState {
    public MixtureStateStopped(Flask flask) : base(flask) {
    }

    /// <summary>
    /// A flask in this state never advances and never explodes.
    /// </summary>
    public override bool test(ref int[] t) {
        return false;
    }

    public override void updateState(ref int[] t, float decoctationTime) {
    }
}

public class MixtureStateBomb : MixtureState {
    public MixtureStateBomb(Flask flask) : base(flask) {
    }

    public override bool test(ref int[] t) {
        // Each part of the sum is divided by its own amount, and every truncated quotient must hit
        // its target to avoid an explosion. For example, KS 2, OSi 3, OSe 8 and AL 4 sum to 17,
        // giving 8, 5, 2 and 4, which are the required values. A zero OSe explodes before its
        // division is reached.
        int sum = t[map["KS"]] + t[map["OSi"]] + t[map["OSe"]] + t[map["AL"]];
        return (t[map["KS"]] > 0 && t[map["OSi"]] > 0 &&
          (!around(sum / t[map["KS"]], 8, 1) || !around(sum / t[map["OSi"]], 5, 1) || t[map["OSe"]] == 0 || !around(sum / t[map["OSe"]], 2, 1) || !around(sum / t[map["AL"]], 4, 1)));
    }

    public override void updateState(ref int[] t, float decoctationTime) {
        if (decoctationTime >= 10) {
            if (test(ref t)) {
                setCanvas(false, "Huk byl potezny. Zdaje sie, ze nie dopilnowales dokladnej proporcji 2:3:8:4 KS, OSi, OSe, AL.");
                Claudron.Instance.destroyClaudron();
                flask.delete();
            } else
                flask.state = new MixtureStateSmoke(flask);
        }
    }
}

public class MixtureStateSmoke : MixtureState {
    public MixtureStateSmoke(Flask flask) : base(flask) {
    }

    public override bool test(ref int[] t) {
        // Explodes when the truncated quotients are 4, 2 and 4. For example, AS 1, AL 2 and OSe 1
        // sum to 4, and 4/1, 4/2 and 4/1 match.
        int sum = t[map["AS"]] + t[map["AL"]] + t[map["OSe"]];
        return (t[map["AS"]] > 0 && t[map["AL"]] > 0 &&
          (sum / t[map["AS"]] == 4 && sum / t[map["AL"]] == 2 && sum / t[map["OSe"]] == 4));
    }

    public override void updateState(ref int[] t, float decoctationTime) {
        if (decoctationTime >= 20) {
            if (test(ref t)) {
                setCanvas(false, "Nastapil wybuch wewnatrz kotła, a na zewnatrz wydostaje sie czarny dym." +
                "Woń jest nieprzyjemna i charakterystyczna. Nawet Ty jestes w stanie sie zorientowac, ze " +
                "to zle polaczenie AS, AL i OSe.");
                Claudron.Instance.destroyClaudron();
                flask.delete();
            } else
                flask.state = new MixtureStateFragmentedBomb(flask);
        }
    }
}

public class MixtureStateFragmentedBomb : MixtureState {
    public MixtureStateFragmentedBomb(Flask flask) : base(flask) {
    }

    public override bool test(ref int[] t) {
        // For example, OSe 4 and KS 3 sum to 7. Then 7/4 is 1, the remainder 3 is within 7/2, and
        // 7/3 is 2, so the test holds.
        int sum = t[map["OSe"]] + t[map["KS"]];
        return (t[map["OSe"]] > 0 && t[map["KS"]] > 0 &&
          sum / t[map["OSe"]] == 1 && sum % t[map["OSe"]] <= sum / 2 &&
          sum / t[map["KS"]] == 2);
    }

    public override void updateState(ref int[] t, float decoctationTime) {
        if (decoctationTime >= 30) {
            if (test(ref t)) {
                // window/floor broken
                setCanvas(false, "Nie wiesz jak bardzo nieprawdopodobne jest Twoje szczescie, ale nie chcesz sprawdzac, czy " +
                "nastepnym razem odlamki szkla nie wyladuja w Twoim brzuchu. Postaraj sie tak nie mieszac OSe i KS.");
                Claudron.Instance.destroyClaudron();
                flask.delete();
            } else
                flask.state = new MixtureStateAcid(flask);
        }
    }
}

public class MixtureStateAcid : MixtureState {
    public MixtureStateAcid(Flask flask) : base(flask) {
    }

    public override bool test(ref int[] t) {
        // For example, QA 4 and OSi 5 sum to 9. Then 9/5 is 1 with remainder 4 within 4, and 9/4
        // is 2 with remainder 1 below 2, so the test holds.
        int sum = t[map["QA"]] + t[map["OSi"]];
        return (t[map["OSi"]] > 0 && t[map["QA"]] > 0 &&
          sum / t[map["OSi"]] == 1 && sum % t[map["OSi"]] <= sum / 2 &&
          sum / t[map["QA"]] == 2 && sum % t[map["QA"]] < sum / 4);
    }

    public override void updateState(ref int[] t, float decoctationTime) {
        if (decoctationTime >= 40) {
            if (test(ref t)) {
                // floor floor broken
                setCanvas(false, "Masz szczescie, ze kwas nie skapnal Ci na buty, bo w najlepszym przypadku musialbys kupic nowe. " +
                "Podloga wyglada na przygotowana na takie polaczenie QA i OSi, bo roztwor nie przezarl sie do pietra nizej.");
                Claudron.Instance.destroyClaudron();
                flask.delete();
            } else
                flask.state = new MixtureStateFlashbang(flask);
        }
    }
}

public class MixtureStateFlashbang : MixtureState {
    public MixtureStateFlashbang(Flask flask) : base(flask) {
    }

    public override bool test(ref int[] t) {
        // For example, OT 4 and KS 2 give 4/2 = 2 with remainder 0, which is below 4/4 = 1, so the
        // test holds. With OT 0 the test never holds, because 0 is not below 0.
        return (t[map["KS"]] > 0 &&
          t[map["OT"]] / t[map["KS"]] <= 2 && t[map["OT"]] % t[map["KS"]] < t[map["OT"]] / 4);
    }

    public override void updateState(ref int[] t, float decoctationTime) {
        if (decoctationTime >= 50) {
            if (test(ref t)) {
                // fire
                setCanvas(false, "Ta gwaltowna reakcja i efekty swietlne zawsze robily na Tobie wrazenie. Szkoda, ze nie na tym" +
                " polega warzenie. Kiedy ogien juz zgasnie, unikaj zlej mieszanki OT i KS.");
                Claudron.Instance.destroyClaudron();
                flask.delete();
            } else
                flask.state = new MixtureStatePetrolBomb(flask);

        }
    }
}

public class MixtureStatePetrolBomb : MixtureState {
    public MixtureStatePetrolBomb(Flask flask) : base(flask) {
    }

    public override bool test(ref int[] t) {
        // Only the first seven entries of t count toward the total.
        int sum = 0;
        for (int i = 0; i < 7; i++)
            sum += t[i];
        // Compares with integer hundredths, so OT must make up at least 45% of the total without
        // being the whole of it. For example, a total of 20 needs OT of at least 9, and a total of
        // 10 needs at least 5.
        int passQuantity = sum * 45;
        return ((passQuantity % 100 == 0 && t[map["OT"]] >= passQuantity / 100 ||
        t[map["OT"]] > passQuantity / 100) && !(t[map["OT"]] == sum));
    }

    public override void updateState(ref int[] t, float decoctationTime) {
        if (decoctationTime >= 60) {
            if (test(ref t)) {
                // chimney at table
                setCanvas(false, "Po zniknieciu slupa ognia, wydostajacego sie z probowki, przypominasz sobie dlaczego te sale sa tak wysokie. " +
                "W swojej wlasnej pracowni planujesz z tego powodu zrobic bezposrednio nad stolem alchemicznym zakratowany komin. Nigdy nie" +
                " wiadomo ile OT znajdzie sie w roztworze.");
                Claudron.Instance.destroyClaudron();
                flask.delete();
            } else {
                flask.state = new MixtureStateDecocted(flask);
                // decocted is set only here, after surviving the whole chain, and the opposing
                // effects are then resolved once.
                flask.decocted = true;
                gameController.decoctFlask(flask);
            }
        }
    }
}

public class MixtureStateDecocted : MixtureState {
    public MixtureStateDecocted(Flask flask) : base(flask) {
    }

    public override bool test(ref int[] t) {
        return false;
    }

    public override void updateState(ref int[] t, float decoctationTime) {
        // Below 600, each update passes flask.pg.p and the time to GameController.accelerate. From
        // 600 on, the flask is deleted.
        if (decoctationTime >= 600) {
            flask.delete();
        } else {
            gameController.accelerate(ref flask.pg.p, decoctationTime);
        }
    }
}

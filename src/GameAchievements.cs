/// <summary>
/// Tracks which Google Play achievements are already recorded and sends unlock or increment
/// requests for those that are not. InitAchievements subscribes OnAchievementUpdated to
/// GooglePlayManager.ActionAchievementUpdated, and each update sets the flag matching the result's
/// achievementId on the GameManager.ins.achievements instance. The Add methods and
/// IncreaseRegicideAchievement read those same flags. They send a request only while connected,
/// with the flag still false and GameManager.ins.iap.IsBought() true. Flags change only through the
/// callback, so calls made before it arrives each send another request.
/// </summary>
public class GameAchievements
{
    /// <summary>
    /// Each constant is both the id sent in the unlock or increment call and the value compared
    /// against result.achievementId, and it pairs with one has-flag below.
    /// </summary>
    private const string PRODIGY = "ACHIEVEMENT_ID_PRODIGY";
    private const string ALMOSTTHERE = "ACHIEVEMENT_ID_ALMOSTTHERE";
    private const string TELEFRAG = "ACHIEVEMENT_ID_TELEFRAG";
    private const string TACTICS = "ACHIEVEMENT_ID_TACTICS";
    private const string REGICIDE = "ACHIEVEMENT_ID_REGICIDE";
    private const string DILIGENT = "ACHIEVEMENT_ID_DILIGENT";
    private const string WINNER = "ACHIEVEMENT_ID_WINNER";
    private const string VETINARI = "ACHIEVEMENT_ID_VETINARI";
    private const string TRICKYHORSEY = "ACHIEVEMENT_ID_TRICKYHORSEY";
    private const string BERSERKER = "ACHIEVEMENT_ID_BERSERKER";
    private const string FOOLSMATE = "ACHIEVEMENT_ID_FOOLSMATE";
    private const string BULLET = "ACHIEVEMENT_ID_BULLET";
    private const string ORDER = "ACHIEVEMENT_ID_ORDER";
    private const string WHOGOESTHERE = "ACHIEVEMENT_ID_WHOGOESTHERE";
    private const string ENPASSANT = "ACHIEVEMENT_ID_ENPASSANT";
    private const string PATZER = "ACHIEVEMENT_ID_PATZER";

    /// <summary>
    /// OnAchievementUpdated sets these to true and nothing in this class resets them; a true flag
    /// makes the matching method do nothing.
    /// </summary>
    public bool hasProdigy = false;
    public bool hasDiligent = false; 
    public bool hasAlmostThere = false;
    public bool hasTactics = false;
    public bool hasWinner = false;
    public bool hasVetinari = false;
    public bool hasBullet = false;
    public bool hasTrickeyHorsey = false; 
    public bool hasEnPassant = false;
    public bool hasFoolsMate = false;
    public bool hasBerserker = false;
    public bool hasTelefrag = false;
    public bool hasPatzer = false;
    public bool hasRegicide = false;
    public bool hasOrder = false;
    public bool hasWhoGoesThere = false;

    /// <summary>
    /// Must run before updates arrive for the flags to fill in; without it every flag stays false
    /// and each qualifying call sends a request. Calling it twice subscribes the handler twice,
    /// which only sets the same flag again.
    /// </summary>
    public void InitAchievements()
    {
        GooglePlayManager.ActionAchievementUpdated += OnAchievementUpdated;
    }

    /// <summary>
    /// Writes to GameManager.ins.achievements rather than to this, so the flags land on whichever
    /// instance that field holds. An id matching none of the constants is ignored.
    /// </summary>
    private void OnAchievementUpdated(GP_GamesResult result)
    {
        string id = result.achievementId;
        // string.Equals(string) compares ordinally and case-sensitively, so the id must match a
        // constant exactly; the chain stops at the first match.
        if (id.Equals(PRODIGY))
            GameManager.ins.achievements.hasProdigy = true;
        else if (id.Equals(ALMOSTTHERE))
            GameManager.ins.achievements.hasAlmostThere = true;
        else if (id.Equals(TELEFRAG))
            GameManager.ins.achievements.hasTelefrag = true;
        else if (id.Equals(TACTICS))
            GameManager.ins.achievements.hasTactics = true;
        else if (id.Equals(REGICIDE))
            GameManager.ins.achievements.hasRegicide = true;
        else if (id.Equals(DILIGENT))
            GameManager.ins.achievements.hasDiligent = true;
        else if (id.Equals(WINNER))
            GameManager.ins.achievements.hasWinner = true;
        else if (id.Equals(VETINARI))
            GameManager.ins.achievements.hasVetinari = true;
        else if (id.Equals(TRICKYHORSEY))
            GameManager.ins.achievements.hasTrickeyHorsey = true;
        else if (id.Equals(BERSERKER))
            GameManager.ins.achievements.hasBerserker = true;
        else if (id.Equals(FOOLSMATE))
            GameManager.ins.achievements.hasFoolsMate = true;
        else if (id.Equals(BULLET))
            GameManager.ins.achievements.hasBullet = true;
        else if (id.Equals(ORDER))
            GameManager.ins.achievements.hasOrder = true;
        else if (id.Equals(WHOGOESTHERE))
            GameManager.ins.achievements.hasWhoGoesThere = true;
        else if (id.Equals(ENPASSANT))
            GameManager.ins.achievements.hasEnPassant = true;
        else if (id.Equals(PATZER))
            GameManager.ins.achievements.hasPatzer = true;
    }

    public void AddProdigyAchievement()
    {
        // The same three conditions guard every method in this class: a disconnected client, an
        // already recorded achievement or IsBought() returning false each skip the request
        // silently.
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED 
            && !GameManager.ins.achievements.hasProdigy && GameManager.ins.iap.IsBought())
        {
            // The request goes through the SA_Singleton instance of GooglePlayManager. hasProdigy
            // is not set here; it is set only when the update callback reports PRODIGY.
            SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(PRODIGY);
        }
    }

    public void AddDiligentAchievement()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED 
            && !GameManager.ins.achievements.hasDiligent && GameManager.ins.iap.IsBought())
        {
            SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(DILIGENT);
        }
    }

    public void AddAlmostThrereAchievement()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED 
            && !GameManager.ins.achievements.hasAlmostThere && GameManager.ins.iap.IsBought())
        {
            SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(ALMOSTTHERE);
        }
    }

    public void AddTacticsAchievement()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED 
            && !GameManager.ins.achievements.hasTactics && GameManager.ins.iap.IsBought())
        {
            SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(TACTICS);
        }
    }

    public void AddWinnerAchievement()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED 
            && !GameManager.ins.achievements.hasWinner && GameManager.ins.iap.IsBought())
        {
            SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(WINNER);
        }
    }

    public void AddVetinariAchievement()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED 
            && !GameManager.ins.achievements.hasVetinari && GameManager.ins.iap.IsBought())
        {
            SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(VETINARI);
        }
    }

    public void AddBulletAchievement()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED 
            && !GameManager.ins.achievements.hasBullet && GameManager.ins.iap.IsBought())
        {
            SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(BULLET);
        }
    }

    /// <summary>
    /// Reads hasTrickeyHorsey, the flag OnAchievementUpdated sets for TRICKYHORSEY.
    /// </summary>
    public void AddTrickyHorseyAchievement()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED 
            && !GameManager.ins.achievements.hasTrickeyHorsey && GameManager.ins.iap.IsBought())
        {
            SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(TRICKYHORSEY);
        }
    }

    public void AddEnPassantAchievement()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED 
            && !GameManager.ins.achievements.hasEnPassant && GameManager.ins.iap.IsBought())
        {
            SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(ENPASSANT);
        }
    }

    public void AddFoolsMateAchievement()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED 
            && !GameManager.ins.achievements.hasFoolsMate && GameManager.ins.iap.IsBought())
        {
            SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(FOOLSMATE);
        }
    }

    public void AddBerserkerAchievement()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED 
            && !GameManager.ins.achievements.hasBerserker && GameManager.ins.iap.IsBought())
        {
            SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(BERSERKER);
        }
    }

    public void AddTelefragAchievement()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED 
            && !GameManager.ins.achievements.hasTelefrag && GameManager.ins.iap.IsBought())
        {
            SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(TELEFRAG);
        }
    }

    public void AddPatzerAchievement()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED 
            && !GameManager.ins.achievements.hasPatzer && GameManager.ins.iap.IsBought())
        {
            SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(PATZER);
        }
    }

    public void IncreaseRegicideAchievement()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED 
            && !GameManager.ins.achievements.hasRegicide && GameManager.ins.iap.IsBought())
        {
            // Unlike the others, this method increments REGICIDE by 1 per call instead of
            // unlocking it. Each qualifying call adds one step, and calls stop taking effect only
            // once the callback has set hasRegicide.
            SA_Singleton<GooglePlayManager>.Instance.IncrementAchievementById(REGICIDE, 1);
        }
    }

    public void AddOrderAchievement()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED 
            && !GameManager.ins.achievements.hasOrder && GameManager.ins.iap.IsBought())
        {
            SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(ORDER);
        }
    }

    public void AddWhoGoesThereAchievement()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED 
            && !GameManager.ins.achievements.hasWhoGoesThere && GameManager.ins.iap.IsBought())
        {
            // Without a connection the call is dropped, not queued, and nothing here retries it
            // later.
            SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(WHOGOESTHERE);
        }
    }
}

/*
 * Collects string constants used across the game plus a shared zero vector; the class holds no
 * other state or behaviour.
 */
using UnityEngine;

public class Constants : MonoBehaviour {
    public const string StartingChunk                   = "StartingChunk";
    public const string ReviveChunk                     = "ReviveChunk";
    public const string TransitionChunk                 = "TransitionChunk";
    public const string TutorialChunk                   = "TutorialChunk";
    public const string zone                            = "zone";
    /// <summary>
    /// Every value here spells its identifier exactly, except newsBarTarget, whose value starts
    /// with a capital N.
    /// </summary>
    public const string newsBarTarget                   = "NewsBarTarget";
    /// <summary>
    /// Currency and currency are separate constants whose values differ only in case; any
    /// comparison that ignores case treats them as equal.
    /// </summary>
    public const string Currency                        = "Currency";
    public const string currency                        = "currency";
    public const string score                           = "score";
    public const string barrelRoll                      = "barrelRoll";
    public const string total                           = "total";
    public const string run                             = "run";
    public const string dontCollectCurrency             = "dontCollectCurrency";
    public const string buyCharacter                    = "buyCharacter";
    public const string exact                           = "exact";
    public const string above                           = "above";
    public const string between                         = "between";
    public const string progressZone                    = "progressZone";
    public const string progressPercent                 = "progressPercent";
    public const string progressRun                     = "progressRun";
    public const string game                            = "game";
    public const string menu                            = "menu";
    public const string characterunlocking              = "characterunlocking";
    public const string rankup                          = "rankup";
    /// <summary>
    /// These values match the group names that CharactersHolder finds with case-sensitive Equals,
    /// so they must stay identical to those group names.
    /// </summary>
    public const string ranks                           = "ranks";
    public const string secrets                         = "secrets";
    public const string exp                             = "exp";
    public const string gems                            = "gems";
    public const string Buy                             = "Buy";
    public const string Yes                             = "Yes";
    public const string moveOut                         = "moveOut";
    public const string fadeIn                          = "fadeIn";
    public const string fadeOut                         = "fadeOut";
    public const string common                          = "common";
    public const string rare                            = "rare";
    public const string epic                            = "epic";
    public const string OpenGift                        = "OpenGift";
    public const string GiftTimer                       = "GiftTimer";
    public const string ShareBar                        = "ShareBar";
    public const string CPS                             = "CPS";
    public const string Reward                          = "Reward";
    public const string rewardEndAnimation              = "rewardEndAnimation";
    public const string ReviveBuyScreen                 = "ReviveBuyScreen";
    public const string ReviveVideoScreen               = "ReviveVideoScreen";
    public const string ReviveChallengePanel                = "ReviveChallengePanel";
    public const string ReviveHighscorePanel                = "ReviveHighscorePanel";
    public const string ReviveCountdownAnimation            = "ReviveCountdownAnimation";
    /// <summary>
    /// This is a static field rather than a const because a Vector3 cannot be a compile-time
    /// constant; it is not readonly, so one assignment anywhere changes it for every reader.
    /// </summary>
    public static Vector3 vectorZero = new Vector3(0, 0, 0);
}

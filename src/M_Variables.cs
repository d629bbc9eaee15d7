/*
 * Holds ad and reward settings as static fields with built-in defaults and overwrites them from a
 * JSON document. The same document also supplies the more-games data and interstitial limit of
 * M_MoreGames and the product list of M_IAP.
 */
using UnityEngine;
using LitJson;

public class M_Variables : MonoBehaviour
{
    #region variables

    public static int showInterstitialGameOverMod = 3;
    public static int bannerAutoShow = 1;
    public static float bannerDelay = 3.0f;
    
    public static int gameoverRewardedAdsLimit = 1;
    public static int gameoverScorePercentageCoin = 10;
    
    public static int gameoverNewBestScoreReward = 100 ;
    #endregion variables

    public static void SynchronizeVariables(string data)
    {
        // An empty object, "{}", keeps every default and leaves M_MoreGames and M_IAP untouched.
        if(data!="{}")
        {
            JsonData jsonDataVariables = JsonMapper.ToObject(data);

            // Each value is cast explicitly from the LitJson data; the delay, whole or fractional,
            // is parsed from its text. A missing key throws and skips all the assignments after it.
            showInterstitialGameOverMod = (int) jsonDataVariables["AdVariables"]["showInterstitialGameOverMod"];
	        bannerAutoShow = (int) jsonDataVariables["AdVariables"]["bannerAutoShow"];
	        bannerDelay = float.Parse(jsonDataVariables["AdVariables"]["bannerDelay"].ToString());
	        gameoverRewardedAdsLimit = (int) jsonDataVariables["AdVariables"]["gameoverRewardedAdsLimit"];
	        gameoverScorePercentageCoin =(int) jsonDataVariables["AdVariables"]["gameoverScorePercentageCoin"];
	        gameoverNewBestScoreReward = (int) jsonDataVariables["AdVariables"]["gameoverNewBestScoreReward"];

            // M_MoreGames.I and M_IAP.I must already be set when this runs, since the remaining
            // lines write straight through them.
            M_MoreGames.I.MoreGamesJsonData = jsonDataVariables["MoreGames"];
            M_MoreGames.I.ourInterstitiallimit = (int) jsonDataVariables["AdVariables"]["ourInterstitiallimit"];

            M_IAP.I.ReInitializePurchasing(jsonDataVariables["InAppList"]);
        }
    }
}

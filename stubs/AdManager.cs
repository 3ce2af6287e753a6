// Stand-in for the ad service: no ad network can be reached here, so every rewarded video counts as watched.
public class AdManager : SinglentonMonoBehaviour<AdManager>
{
    public void ShowRewardedVideo(System.Action onRewarded, System.Action onClosed, string placement)
    {
        onRewarded?.Invoke();
        onClosed?.Invoke();
    }
}

/*
 * Offers up to two continues after a failed run and shows how many are left on its button. While
 * MissionManager reports the free continue as unused, ShowRewardAd grants a continue at once
 * without an ad and stores the new count back. After that, each continue needs a ready rewarded
 * video, and the ad's outcome comes back through HandleShowResult. ContinueStart counts each
 * continue and greys the button at two, and ActivateButton restores it.
 */
using UnityEngine;
using UnityEngine.UI; // Play With UI Component
using UnityEngine.Advertisements; 

public class ContinueByAds : MonoBehaviour {

    /// <summary>
    /// Continues used so far. The button shows 2 minus this value, so 0 used shows "2" and 2 used
    /// shows "0".
    /// </summary>
    public int continueCount;

    // 버튼에 내용을 표시하기 위해.
    public Text continueCounter;
    public Image continueCircle;

    // 버튼이슈
    public Sprite inactivatedSprite;
    public Sprite activatedSprite;
    /// <summary>
    /// Copy of MissionManager's free-continue count, read in Start. Zero means the free continue is
    /// still available.
    /// </summary>
    private int firstContinue;

    //failed
    public MenuFactor sorry;    
    public GameObject sorrySign;

    //failScreen --> continueScreen
    public MenuScreen continuePlay;
    public GameObject finishScene;

	void Start() {
        continueCounter.text = (2 - continueCount).ToString();
        firstContinue = MissionManager.instance.FirstContinue();
        
	}

    // 광고 보여준다.
    public void ShowRewardAd() {
        if (firstContinue == 0) {

            GameManager.Game.Player.StandByContinue();

            ContinueStart();

            firstContinue += 1;
            MissionManager.instance.ConsumeFirstContinue(firstContinue);
        }
        else {
            // Advertisement.Show() 메소드를 호출해 광고를 보여준다.
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;

            // Ads are offered only while fewer than two continues are used; at two, a press does
            // nothing.
            if(continueCount < 2) {
                if(Advertisement.IsReady()) {
                    MenuScreen.QuickScreen(continuePlay, null);
                    GameManager.Game.Player.StandByContinue();
                    finishScene.SetActive(false);
                    // HandleShowResult receives the outcome through options.resultCallback.
                    Advertisement.Show("rewardedVideo", options);
                }
                else {
                    sorrySign.SetActive(true);
                    // CancelInvoke drops any SorryOut still pending from an earlier press, so the
                    // sign stays up a full 2 s from this press.
                    CancelInvoke();
                    sorry.AnimateIn(ReceiveCallback); 
                    Invoke("SorryOut",2f);
                }
            }
        }


    }
    void SorryOut() {
        sorry.AnimateOut(ReceiveCallback);
    }

    void ReceiveCallback()
    {

    }

    

    // 일시정지 해제 (보상)
    public void ContinueStart() {

        GameManager.Game.ContinueGame();
        continueCount++;
        continueCounter.text = (2-continueCount).ToString();
        // Example: a second continue takes continueCount from 1 to 2, the label reads 0 and the
        // button is greyed.
        if(continueCount == 2) {
            InactivateButton();
        }
    }


    

   
    // 광고 종료 (보상 처리)
    private void HandleShowResult(ShowResult result) {
        switch (result) {
            // 광고를 정상적으로 시청완료.
            case ShowResult.Finished:
                break;
    
                // 광고 시청 중 취소버튼을 누르는 등의 방법으로 광고를 스킵함.
            case ShowResult.Skipped:
                // Skipped and failed videos both send the player back to the finish screen.
                GameManager.Game.ShowFinishScreen();
                Debug.LogWarning("Video was skipped.");
                break;
    
                // 광고 시청 중 오류가 발생함. (보통 와이파이가 Off되면서 이렇게 됨)
            case ShowResult.Failed:
                GameManager.Game.ShowFinishScreen();
                Debug.LogError("Video failed to show.");
                break;
        }
    }

    /// <summary>
    /// The button image's colour, with alpha set to 0.3, is also applied to the counter text and
    /// the circle, so they take the button's RGB as well as its transparency. Only the pressed
    /// sprite is swapped.
    /// </summary>
    private void InactivateButton() {
        Image buttonImage = GetComponent<Image>();
        Color color = buttonImage.color;
        color.a = 0.3f;
        buttonImage.color = color;
        continueCounter.color = color;
        continueCircle.color = color;
        Button instantButton = GetComponent<Button>();
        SpriteState changeSprite = instantButton.spriteState;
        changeSprite.pressedSprite = inactivatedSprite;
        instantButton.spriteState = changeSprite;
    }

    public void ActivateButton() {
        Image buttonImage = GetComponent<Image>();
        Color color = buttonImage.color;
        color.a = 1.0f;
        buttonImage.color = color;
        continueCounter.color = color;
        continueCircle.color = color;
        Button instantButton = GetComponent<Button>();
        SpriteState changeSprite = instantButton.spriteState;
        changeSprite.pressedSprite = activatedSprite;
        instantButton.spriteState = changeSprite;
        
        continueCounter.text = (2-continueCount).ToString();
    }

    /// <summary>
    /// Leaving the screen animates the sorry sign out in case it is still showing.
    /// </summary>
    void OnDisable() {
        sorry.AnimateOut(ReceiveCallback);
    }
}

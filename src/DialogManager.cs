/*
 * One shared confirmation dialog reused by every caller. CreateMessage sets the text, shows or
 * hides the No button, picks a neutral or negative look and stores the two callbacks. Each button
 * then hides the panel and runs the stored callback. A new CreateMessage replaces the callbacks of
 * any dialog still open.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Assets.scripts;

public class DialogManager : BaseManager {

        private Text message;
        private Button yes, no,close;
        private UnityEngine.Events.UnityAction _yesAction;
    private UnityEngine.Events.UnityAction _noAction;
        public static DialogManager instance;

    public Sprite negativeSprite;
    public Color negativeColor;
    public Sprite neutralSprite;
    public Color neutralColor;

    private Image backHolo;
    private Image headerShine;


    protected override void OnAwake () {
            instance = this;
            message = transform.GetChild(0).Find("Message").GetComponentInChildren<Text>();
            var buttons = this.GetComponentsInChildren<Button>();
            yes = buttons[0];
            no = buttons[1];
            close = buttons[2];
            backHolo = transform.GetChild(0).Find("BackHolo").GetComponentInChildren<Image>();
            headerShine= transform.GetChild(0).Find("CanvasFrontShine/HeaderShine").GetComponentInChildren<Image>();
         yes.onClick.AddListener(() => {
                // Hidden before the callback runs, so a callback that opens another dialog leaves
                // it visible.
                transform.GetChild(0).gameObject.SetActive(false);
                if (_yesAction != null)
                {
                 _yesAction();
                }
            });
            // No and close share this handler, so closing counts as No.
            UnityEngine.Events.UnityAction act = () => {
                transform.GetChild(0).gameObject.SetActive(false);
                if (_noAction != null)
                {
                 _noAction ();
                }
            };
            no.onClick.AddListener(act);
            close.onClick.AddListener(act);
            transform.GetChild(0).gameObject.SetActive(false);
		}

    public void CreateMessage(string text, UnityEngine.Events.UnityAction yesAction, UnityEngine.Events.UnityAction noAction,bool isNeutral=true,bool hideNo=false)
    {
        transform.GetChild(0).gameObject.SetActive(true);
        this.message.text = text;
         this._yesAction=yesAction;
         this._noAction=noAction;
        this.no.gameObject.SetActive(!hideNo);

        // If neutral is requested but no neutral sprite is set, the negative look is used; with
        // neither sprite set, the look from the previous call stays.
        if (isNeutral && this.neutralSprite != null)
        {
            this.backHolo.sprite = this.neutralSprite;
            this.headerShine.color = this.neutralColor;
        }
        else if (this.negativeSprite != null)
        {
            this.backHolo.sprite = this.negativeSprite;
            this.headerShine.color = this.negativeColor;
        }
    }

}

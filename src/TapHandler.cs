/*
 * Runs one tap round. It spawns a tumbleweed at anchored position (25, -54), shows the tap button
 * and timer, waits until the tumbleweed stops itself, and then hides the UI and destroys the
 * tumbleweed. ClickTapButton is the button handler for the round and works on the tumbleweed the
 * round created, so it only makes sense while TapSequence is waiting. A round succeeds only when
 * it starts succeeded and gets exactly one tap while the tumbleweed's x is between -9 and 9. If
 * the round starts with isSucceded false, taps are ignored and the round stays failed.
 */
using System.Collections;
using System.Collections.Generic;
using TapTapShoot;
using UnityEngine;

public class TapHandler : MonoBehaviour
{ 
    public GameObject timer_go;
    public GameObject tap_button_go;
    public GameObject tap_Image;
    public GameObject tumbleWeedPrefab;
    public GameObject XImage;
    public GameObject VImage;
    private GameObject tumbleWeed;
    public GameObject hand;
    public GameObject timerfail;

    public AudioClip failed_sound;
    public AudioClip succeeded_sound;

    private bool isSucceded;
    private int tap_amount;

    // Start is called before the first frame update
    void Start()
    {

    }

    public IEnumerator TapSequence(float speed, bool isSucceded = true)
    {
        this.isSucceded = isSucceded;

        // Each round makes a new instance, which is destroyed at the end of the same round.
        tumbleWeed = Instantiate(tumbleWeedPrefab, transform);
        tumbleWeed.GetComponent<RectTransform>().anchoredPosition = new Vector3(25, -54);
        
        //For some reason the xImage is always active, and so I deactivate it.
        XImage.SetActive(false);


        VImage.SetActive(false);
        
        tap_button_go.SetActive(true);
        timer_go.SetActive(true);
        tap_Image.SetActive(true);
        // The hand prompt shows on a live round, and timerfail shows instead when the round
        // started failed.
        hand.SetActive(this.isSucceded);
        timerfail.SetActive(!this.isSucceded);
        // Moving the button to the last sibling draws it above the newly spawned tumbleweed.
        tap_button_go.transform.SetAsLastSibling();

        tap_amount = 0;

        Tumbleweed_Roll tumbleweedRoll = tumbleWeed.GetComponent<Tumbleweed_Roll>();
        tumbleweedRoll.speed = speed;

        // Tumbleweed_Roll sets its stop flag itself once its anchored x drops below -25.
        yield return new WaitUntil(() => tumbleweedRoll.getStop());

        // Zero taps also fail the round, because tap_amount stays at 0.
        if(tap_amount != 1){
            this.isSucceded = false;
        }

        // A miss keeps the X marker shown until the next roll starts.
        if(!this.isSucceded)
            XImage.SetActive(true);

        
        // XImage is left out on purpose, so a miss marker stays visible after the round.
        tap_button_go.SetActive(false);
        tap_Image.SetActive(false);
        timer_go.SetActive(false);
        VImage.SetActive(false);
        hand.SetActive(false);
        timerfail.SetActive(false);

        Destroy(tumbleWeed);
    }

    public bool IsSucceded()
    {
        return this.isSucceded;
    }

    public void ClickTapButton(){
        // After the first failure, further taps neither count nor play a sound.
        if (!isSucceded){
            return;
        }
        
        tap_amount++;
        
        Tumbleweed_Roll tumbleweedRoll = tumbleWeed.GetComponent<Tumbleweed_Roll>();
        float X = tumbleweedRoll.getX();
        // The 0.5 offset puts the marker slightly above the tumbleweed's centre.
        float Y = tumbleweedRoll.getY()+0.5f;

        // For example, a first tap at X = 4 passes this check, while a tap at X = -12 fails it.
        isSucceded &= X >= -9 & X <= 9;
        // A second tap sets tap_amount to 2 and fails the round, even if the first tap was good.
        isSucceded &= tap_amount == 1;

        if (!isSucceded){
            XImage.SetActive(true);
            XImage.transform.localPosition = new Vector3(X,Y,0);
            hand.SetActive(false);
            timerfail.SetActive(true);
            SoundManager.instance.PlaySingle(failed_sound);
        }
            
        else
        {
            VImage.SetActive(true);
            VImage.transform.localPosition = new Vector3(X,Y,0);
            SoundManager.instance.PlaySingle(succeeded_sound);
        }
    }
}

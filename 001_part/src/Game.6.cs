/*
 * Coroutines on Game that run timed screens and match flow, each advancing once per frame by
 * yielding null. ChooseSpotsCountdown refreshes the shot-selection labels and bobs an arrow.
 * MenuTutorial and Tutorial walk the player through scripted steps, each gated on shared flags
 * such as Menus.TutorialState, Menus.Touches, Kicked and BoostUsed. RunTimer drives the match
 * clock: at expiry it waits for shots still in flight, adds 10 seconds on a tie or starts GameOver
 * otherwise. GetACaccount sends a signed request and replaces the stored "Secret" with the reply.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class Game : MonoBehaviour {
    /// <summary>
    /// The loop has no exit, so this coroutine keeps running until it is stopped from outside.
    /// </summary>
    IEnumerator ChooseSpotsCountdown () {
        ChooseSpotsTimer = 20;

        while ( true ) {
            ChooseShotsChosen.text = Loc.L ("SHOT BATTLE").ToUpper () + ": " + ShotsChosenSoFar + "/" + WorldPositions.Length;
            ChooseSpotsTimer -= Time.deltaTime;
            // Rounds up and floors at zero, so 3.2 seconds left shows "4" and a negative timer
            // shows "0".
            ChooseShotsTime.text = Mathf.Clamp ( Mathf.Ceil ( ChooseSpotsTimer ), 0, 9999).ToString ();
            Inc += Time.deltaTime * 10;
            Rect t = ScoreSpotArrow.pixelInset;
            // Inc grows 10 radians per second, so the arrow swings ±5 scaled pixels about its base
            // x with a period of about 0.63 seconds.
            t.x = -Screen.width / 2 + 132 * Settings.Scale + Mathf.Sin (Inc) * 5 * Settings.Scale;
            ScoreSpotArrow.pixelInset = t;
            yield return null;
        }
    }

    /// <summary>
    /// Three steps, one per button: each step limits input to that button through TutorialAllow and
    /// flashes it. It then waits until Menus.TutorialState moves off that step's value (0, 1, 2)
    /// and restores the button's half-grey colour.
    /// </summary>
    IEnumerator MenuTutorial () {
        Menu.Popup ( "Training Complete", "Here is some free gold to get you started. Visit the shop now to claim your prize." );
        while ( PopupMenu.activeInHierarchy ) yield return null;

        Menus.IsTutorial = true;
        Menus.TutorialAllow = "MainShop";
        StartCoroutine ( "TutorialFlash", Menu.Get ( "MainShop" ).guiTexture );
        while ( Menus.TutorialState == 0 ) yield return null;
        // Stopping by name only stops coroutines started by name, which is why TutorialFlash is
        // started with a string.
        StopCoroutine ( "TutorialFlash" );
        Menu.Get ( "MainShop" ).guiTexture.color = new Color ( 0.5f, 0.5f, 0.5f, 0.5f );

        Menus.TutorialAllow = "StorePrize";
        StartCoroutine ( "TutorialFlash", Menu.Get ( "StorePrize" ).guiTexture );
        while ( Menus.TutorialState == 1 ) yield return null;
        StopCoroutine ( "TutorialFlash" );
        Menu.Get ( "StorePrize" ).guiTexture.color = new Color ( 0.5f, 0.5f, 0.5f, 0.5f );

        Menus.TutorialAllow = "MainPlay";
        StartCoroutine ( "TutorialFlash", Menu.Get ( "MainPlay" ).guiTexture );
        while ( Menus.TutorialState == 2 ) yield return null;
        StopCoroutine ( "TutorialFlash" );
        Menu.Get ( "MainPlay" ).guiTexture.color = new Color ( 0.5f, 0.5f, 0.5f, 0.5f );

        // Tutorial mode is cleared before ReturnToMain so the main menu accepts every button
        // again.
        Menus.IsTutorial = false;
        ReturnToMain ();
        Menu.Popup ( Loc.L ( "PR_Claimed" ), Loc.L ( "PR_ComeBack" ) );
    }

    IEnumerator Tutorial () {
        PreventKick = false;
        ActionTut = false;
        // Captured before the boosts are raised further down, while they are still at their normal
        // height.
        BoostsStartingY = Boosts [0].pixelInset.y;

        ScoreFontLeft.gameObject.SetActive (false);
        ScoreFontRight.gameObject.SetActive (false);
        TimerFont.text = string.Empty;
        ScoreBox.gameObject.SetActive (false);
        ScoreCountryCovers.gameObject.SetActive (false);
        ScoreFlagLeft.gameObject.SetActive (false);
        ScoreFlagRight.gameObject.SetActive (false);
        ScoreMenu.SetActive (false);
        BoostsMenu.SetActive (false);
        Tutorial0.enabled = false;
        Tutorial1.enabled = false;
        Tutorial2.enabled = false;

        // Only English shows the text pages; other languages skip them but still go through the
        // kick and boost steps.
        if ( Settings.Language == "English" ) {
            TutorialMenu.SetActive ( true );
            Tutorial0.enabled = false;
            Tutorial1.enabled = false;
            Tutorial2.enabled = false;
            Tutorial0.enabled = true;
            TutorialText.text = Menu.BreakText ( "TO SHOOT, SWIPE UPWARDS. ANGLE YOUR SWIPE TO CONTROL THE DIRECTION OF YOUR SHOT.", 28 );
            // IsTutorial is held for one second after the page appears, and then input is released
            // again.
            Menus.IsTutorial = true;
            yield return new WaitForSeconds ( 1 );
            Menus.IsTutorial = false;

            while ( Menus.Touches.Length > 0 ) yield return null;
            while ( Menus.Touches.Length == 0 ) yield return null;

            // The two touch loops above dismiss the page only on a fresh touch, so a finger
            // already down when the page appeared does not close it.
            TutorialMenu.SetActive ( false );
            yield return new WaitForSeconds ( 1 );
        }

        float[] Times = new float[10];
        Rect TapPos = TapTutorialHand.pixelInset;
        // Waits for Kicked to turn on and then off, so one whole shot passes before the boost
        // step.
        while (!Kicked) {
            yield return null;
        }
        while ( Kicked ) yield return null;
        BoostTutorial = true;

        if ( Settings.Language == "English" ) {
            ScoreMenu.SetActive ( false );
            TapTutorialMenu.SetActive ( false );
            TutorialMenu.SetActive ( true );
            Tutorial0.enabled = false;
            Tutorial1.enabled = false;
            Tutorial2.enabled = true;
            TutorialText.text = Menu.BreakText ( "USE BOOSTS TO GAIN A SPECIAL ABILITY. EACH BOOST CAN ONLY BE USED ONCE PER MATCH BY EITHER PLAYER.", 28 );

            while ( Menus.Touches.Length > 0 ) yield return null;
            while ( Menus.Touches.Length == 0 ) yield return null;

            TutorialMenu.SetActive ( false );

            int i = 0;
            float s;
            Rect a;
            while ( i < Boosts.Length ) {
                // Raises each boost by the bar height, e.g. y 40 with a bar height of 60 becomes
                // 100.
                s = Boosts [i].pixelInset.y + BarsBottom.pixelInset.height;
                a = Boosts [i].pixelInset;
                a.y = s;
                Boosts [i].pixelInset = a;
                ++ i;
            }
        }

        BoostsMenu.SetActive ( true );
        Times [0] = 0;
        StartCoroutine ( "TutorialFlash", Boosts [0] );
        // The player gets up to 5 seconds to tap the first boost; the loop ends early once
        // BoostUsed[0] is set.
        while ( Times [0] < 5 && ! BoostUsed [0] ) {
            Times [0] += Time.deltaTime;
            yield return null;
        }

        BoostTutorial = false;

        StopCoroutine ( "TutorialFlash" );

        // If the player did not tap the boost, a hand animation demonstrates the tap and the boost
        // is then used for them.
        if ( ! BoostUsed [0] ) {
            TapTutorialMenu.SetActive ( true );
            TapTutorialHand.pixelInset = TapPos;

            Rect ro;
            Rect offsetLeft;
            Rect offsetTop;
            float h;
            // The height is negated here; the later y placement uses Mathf.Abs so it works from
            // the hand's size whatever its sign.
            h = -TapTutorialHand.pixelInset.height;
            ro = TapTutorialHand.pixelInset;
            ro.height = h;
            TapTutorialHand.pixelInset = ro;
            // Centres the hand on the boost, e.g. boost x 100, width 80, hand width 40 gives x =
            // 120.
            h = Boosts [0].pixelInset.x + Boosts [0].pixelInset.width / 2 - TapTutorialHand.pixelInset.width / 2;
            offsetLeft = TapTutorialHand.pixelInset;
            offsetLeft.x = h;
            TapTutorialHand.pixelInset = offsetLeft;
            h = Boosts [0].pixelInset.y + Boosts [0].pixelInset.height / 2 + Mathf.Abs ( TapTutorialHand.pixelInset.height );
            offsetTop = TapTutorialHand.pixelInset;
            offsetTop.y = h;
            TapTutorialHand.pixelInset = offsetTop;

            Times [0] = 0;
            // Alpha rises at 1.5 per second, so the motion lasts about 0.67 seconds while the hand
            // resizes and drifts by scaled amounts each frame.
            while ( Times [0] < 1 ) {
                Times [0] += Time.deltaTime * 1.5f;
                Color c = TapTutorialHand.color;
                c.a = Times [0];
                TapTutorialHand.color = c;
                offsetLeft = TapTutorialHand.pixelInset;
                offsetLeft.width = TapTutorialHand.pixelInset.width - Time.deltaTime * Settings.Scale * 60;
                TapTutorialHand.pixelInset = offsetLeft;
                offsetLeft = TapTutorialHand.pixelInset;
                offsetLeft.height = TapTutorialHand.pixelInset.height + Time.deltaTime * Settings.Scale * 80;
                TapTutorialHand.pixelInset = offsetLeft;
                offsetLeft = TapTutorialHand.pixelInset;
                offsetLeft.x = TapTutorialHand.pixelInset.x + Time.deltaTime * Settings.Scale * 30;
                TapTutorialHand.pixelInset = offsetLeft;
                offsetLeft = TapTutorialHand.pixelInset;
                offsetLeft.y = TapTutorialHand.pixelInset.y - Time.deltaTime * Settings.Scale * 80;
                TapTutorialHand.pixelInset = offsetLeft;
                yield return null;
            }

            TapTutorialMenu.SetActive (false);
            // Fires boost 0 through the same UseBoost path a real tap would use.
            StartCoroutine ( UseBoost ( true, 0 ) );
        }
        yield return new WaitForSeconds ( 1 );
        StartCoroutine ( Menu.LoadGame ( 0 ) );
        TapTutorialHandDemo = false;
    }

    /// <summary>
    /// Duration is in seconds and is raised by 10 for each tied expiry.
    /// </summary>
    IEnumerator RunTimer ( float Duration ) {
        if ( Menus.IsSim ) StartCoroutine ("SimMatch");
        LastFire = Time.time;
        float TimeStarted = Time.time;
        float ShotTimer;

        while (true) {
            // Remaining time, e.g. Duration 60 with a start at 100 and a current time of 112.5
            // gives 47.5.
            ShotTimer = Duration + TimeStarted - Time.time;

            if ( ShotTimer > 5 ) TimerFont.material.color = Menu.Colors [0].Col; else TimerFont.material.color = Menu.Colors [18].Col;

            int Secs = (int) (ShotTimer % 60);
            int Millisecs = (int) (ShotTimer * 100 % 100);

            // Pads to two digits, so 7.3 seconds shows "07".
            if ( Secs < 10 ) ShotClock.text = "0" + Secs; else ShotClock.text = Secs.ToString ();

            // IsHalfWay guards this, so the preference is written only once per run of the timer.
            if ( ShotTimer < 20 && ! IsHalfWay ) {
                IsHalfWay = true;
                PlayerPrefs.SetString ( "HalfWayDone", "1" );
            }

            if ( ShotTimer < 0 ) {
                Menus.GameEnded = true;
                ScoreCenterMiddleMenu.SetActive ( false );
                StartCoroutine ( ShowWaitPopup () );
                // Hides only the boosts that neither side has used.
                for ( int i = 0; i < Boosts.Length; i ++ ) if ( ! BoostUsed [i] && ! BoostUsedOpp [i] ) Boosts [i].gameObject.SetActive ( false );

                float PauseTimer = 0;
                float DisconnectTimer = 0;
                bool Allow = false;
                // Waits while either side has a shot kicked with no result yet. PauseTimer counts
                // only time spent waiting on the opponent alone, and it is then added to LastFire.
                while ( ( KickedOpp && ! ResultInOpp || Kicked && ! ResultIn ) ) {
                    if ( ! Kicked && KickedOpp && ! ResultInOpp ) PauseTimer += Time.deltaTime; 
                    // Online only: after 15 seconds of waiting the game is reloaded and the timer
                    // ends.
                    if ( Menus.GameMode > 0 && ! Menus.IsSim && DisconnectTimer > 15 && ! Allow ) {
                        Allow = true;
                        StartCoroutine ( Menu.LoadGame (0) );
                        yield break;
                    }
                    DisconnectTimer += Time.deltaTime;
                    yield return null;
                }
                LastFire += PauseTimer;

                // In an online match, both sides must confirm game over before the score is
                // compared.
                if ( ! ( Menus.IsSim || Menus.GameMode <= 0 ) ) {
                    Menus.GameCenterSend ( "Camera", "ConfirmGameOver", "1", true );
                    while ( ! OppConfirmedGameOver ) yield return null;
                }

                WaitPopupMenu.SetActive ( false );

                // On a tie, play resumes. The flag is reset so the next expiry waits for a fresh
                // confirmation, and the 10 extra seconds count from the original start, so time
                // spent waiting is taken out of overtime.
                if ( YourScore == OppScore ) {
                    Menus.GameEnded = false;
                    ScoreCenterMiddleMenu.SetActive ( true );
                    for ( int i = 0; i < Boosts.Length; i ++ ) if ( ! BoostUsed [i] && ! BoostUsedOpp [i] ) Boosts [i].gameObject.SetActive ( true );
                    OppConfirmedGameOver = false;
                    Menu.Sho ( "OvertimePopup" );
                    StartCoroutine ( FadeOvertime () );
                    Duration += 10;
                } else {
                    // Any other score ends the match, and the clock is pinned to "00".
                    ShotClock.text = "00";
                    ShotTimer = 0;
                    StartCoroutine ( GameOver () );
                    break;
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// The overtime banner appears at half alpha and holds for 1 second. It then fades at 0.5 per
    /// second, reaching zero after about 1 second, and is hidden.
    /// </summary>
    IEnumerator FadeOvertime () {
        float v = 0.5f;
        Color c;
        c = OvertimePopup.color;
        c.a = v;
        OvertimePopup.color = c;
        KickSource.PlayOneShot ( CrowdCheer, .8f );
        yield return new WaitForSeconds ( 1 );
        while ( v > 0 ) {
            v -= Time.deltaTime * 0.5f;
            c = OvertimePopup.color;
            c.a = v;
            OvertimePopup.color = c;
            yield return null;
        }
        Menu.Hid ("OvertimePopup");
    }

    /// <summary>
    /// The signature nests two Hash calls over the device ID, 588 + Group (e.g. Group 2 gives 590)
    /// and the stored Secret. Both the signature and the current Secret go into the query.
    /// </summary>
    IEnumerator GetACaccount ( int Group ) {
        string Hash = this.Hash ( "SALT_A" + this.Hash ( "SALT_B" + Settings.DeviceID + "SALT_C" + ( 588 + Group ).ToString () + "SALT_D" ) + "SALT_E" + Saver.Get ( "Secret" ) );
        WWW L = new WWW ( "https://game-api.example/" + "System" + "/" + App.SystemName + "/" + "AddWins.php" + "?" + "UserID" + "=" + WWW.EscapeURL ( Settings.DeviceID ) + "&" + "scra" + "=" + WWW.EscapeURL ( Hash ) + "&" + "Secret" + "=" + WWW.EscapeURL ( Saver.Get ( "Secret" ) ) + "&" + "Group" + "=" + Group.ToString() );
        while ( ! L.isDone ) yield return null;
        // The response body replaces the stored Secret only when there is no error; on failure the
        // old value is kept.
        if ( string.IsNullOrEmpty ( L.error ) ) Saver.Set ( "Secret", L.text );
    }
}

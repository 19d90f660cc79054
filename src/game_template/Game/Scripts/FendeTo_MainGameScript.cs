/*
 * Base for game scenes that ends a game once. die picks an outcome video from the active scene's
 * name and the given state, then loads the VideoPlayer scene; that scene's next and replay targets
 * are the Interface scene and the current scene.
 */
using System;
using UnityEngine;
using EduUtils.Interface.Events;
using EduUtils.Interface.Navigation;
using DG.Tweening;
using EduUtils.Interface.Video;
using UnityEngine.SceneManagement;

public class FendeTo_MainGameScript : MonoBehaviour
{
    protected bool gameIsDead;
    public virtual void die(int state)
    {
        // Once the guard is set, later calls only log a warning, so a second end condition cannot
        // queue another video.
        if (gameIsDead){
            Debug.LogWarning("Cannot call die more than 1 time!!!");
            return;
        }
        gameIsDead = true;
        // Worked example: scene "cap2game3" with state 1 gives "c2o3g.mp4". Any state other than 1
        // gives the "b" variant, "c2o3b.mp4".
        string chapterAndGame = SceneManager.GetActiveScene ().name.Replace ("cap", "").Replace ("game", "");
        MovieConfig.Create(
        	"c" + chapterAndGame[0] + "o" + chapterAndGame [1] + (state == 1 ? "g" : "b") + ".mp4",
        	"Interface",
        	SceneManager.GetActiveScene ().name,
        	true,
        	true,
        	true,
        	true,
        	false,
        	MovieConfig.MovieType.NORMAL,
        	true);
        Navigator.getInstance ().LoadLevel ("VideoPlayer");
        return;
    }  
}

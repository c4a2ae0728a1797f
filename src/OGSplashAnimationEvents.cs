/*
 * Runs a splash screen by playing click and explosion sounds, loading a scene without activating
 * it, and then activating it on cue while the animator is frozen until loading completes. OGSplash
 * survives the scene switch through DontDestroyOnLoad until SetDisable destroys it, and one second
 * after Start the Animator's "animation" integer is set to 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class OGSplashAnimationEvents : MonoBehaviour {

    public GameObject OGSplash;

    public AudioClip SFX_click;
    public AudioClip SFX_explosion;

    public AudioSource audioSource;
    public Animator animator;

    private AsyncOperation async;
    /// <summary>
    /// The yield instructions are cached so the coroutines reuse the same objects on every wait.
    /// </summary>
    private WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
    private WaitForSeconds waitForOneSecond = new WaitForSeconds(1);

    private void Start () {
        Init();
    }

    public void Init()
    {
        Application.targetFrameRate = 60;
        DontDestroyOnLoad(OGSplash);

        StartCoroutine(WaitOneSecond());
    }

    public void PlayClickSFX() {
        audioSource.clip = SFX_click;
        audioSource.Play();
    }

    public void StopClickSFX() {
        audioSource.Stop();
    }

    public void PlayExplosionSFX() {
        audioSource.clip = SFX_explosion;
        audioSource.Play();
    }

    public void StopExplosionSFX() {
        audioSource.Stop();
    }

    public void LoadScene(int level) {
        StartCoroutine(LoadSceneAsync(level));
    }

    public void SetDisable()
    {
        OGSplash.SetActive(false);
        Destroy(OGSplash);
    }

    /// <summary>
    /// Requires LoadScene to have run first, because async stays null until then. The animator is
    /// held at speed 0 and resumes once loading reports isDone.
    /// </summary>
    public void ActivateScene()
    {
        animator.speed = 0;
        async.allowSceneActivation = true;
        StartCoroutine("WaitingLoading");
    }

    private IEnumerator WaitingLoading() {

        while (true) {
            if (async.isDone) {
                animator.speed = 1;
                break;
            }
            yield return waitForEndOfFrame;
        }

    }

    private IEnumerator WaitOneSecond() {
        yield return waitForOneSecond;
        animator.SetInteger("animation", 1);
    }

    private IEnumerator LoadSceneAsync(int level) {
        async = SceneManager.LoadSceneAsync(level);
        // With activation turned off, loading stops short of finishing and isDone stays false
        // until ActivateScene allows activation.
        async.allowSceneActivation = false;
        yield return async;
    }
}

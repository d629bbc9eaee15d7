/*
 * Models a numbered block that balls count down. The BoxNumber setter recolours the block from the
 * M_Color palette, sets its depth and updates its label. Each Ball collision lowers the number by
 * one and destroys the block when it reaches zero. Each hit also plays a short shake coroutine,
 * notifies M_Game and, unless told not to, plays a sound.
 */
using UnityEngine;
using System.Collections;

public class Box : MonoBehaviour
{
    private int _BoxNumber;

    public int BoxNumber
    {
        set
        {
            _BoxNumber = value;
            // Clamping the index keeps large numbers on the last colour and negative ones on the
            // first; with a palette of 10, the number 50 uses index 9.
            Color HexColor = M_Color.I.Colors[Mathf.Clamp(_BoxNumber, 0, M_Color.I.Colors.Length - 1)];

            CubeRenderer.materials[0].color = HexColor;
            // The second material gets a darker shade because RGB is divided by 1.5; alpha becomes
            // a/1.5 plus 1.
            CubeRenderer.materials[1].color = HexColor / 1.5f + new Color(0, 0, 0, 1);
            // Depth grows with the clamped number; with 10 colours, the number 5 gives 0.1 + 0.4 ×
            // 5 / 10 = 0.3.
            CubeRenderer.transform.localScale = new Vector3(1, 1, 0.1f + 0.4f * Mathf.Clamp(_BoxNumber, 0, M_Color.I.Colors.Length - 1) / M_Color.I.Colors.Length);

            if (_BoxNumber > 0)
            {
                BoxNumberText.text = _BoxNumber.ToString();
            }
            else
            {
                // The label is hidden at zero or below, and a later positive value only changes
                // the text without reactivating it.
                BoxNumberText.gameObject.SetActive(false);
            }
        }
        get { return _BoxNumber; }
    }

    public TextMesh BoxNumberText;
    public MeshRenderer CubeRenderer;

    public GameObject AnimationCont;

    void Awake()
    {
        // Runs the setter once so that colour, depth and label match the starting value of 50.
        BoxNumber = 50;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Ball")
        {
            BallHitBox();
        }
    }

    /// <summary>
    /// Passing false applies the hit without the hit sound.
    /// </summary>
    public void BallHitBox(bool audioPlay = true)
    {
        BoxNumber--;
        if (BoxNumber == 0)
        {
            // Destroy takes effect at the end of the frame, so the shake, the notification and the
            // sound below still run.
            Destroy(gameObject);
        }

        ShakeHitBoxAnimation();
        M_Game.I.BallHitBox();
        if (audioPlay)
        {
            M_Audio.I.Play(EventName.HitBox, false);
        }
    }

    public void ShakeHitBoxAnimation()
    {
        StartCoroutine(ShakeHitBoxAnimationIE());
    }

    public IEnumerator ShakeHitBoxAnimationIE()
    {
        AnimationCont.transform.localScale = new Vector3(1, 1, 3);
        // The integer Range ranges exclude their maximum, so the tilt is 2 to 6 degrees on x and
        // -15 to 14 degrees on y, undone after 0.05 seconds.
        AnimationCont.transform.localEulerAngles = new Vector3(Random.Range(2, 7), Random.Range(-15, 15), 0);

        yield return new WaitForSeconds(0.05f);

        AnimationCont.transform.localScale = new Vector3(1, 1, 1);
        AnimationCont.transform.localEulerAngles = new Vector3(0, 0, 0);
    }
}

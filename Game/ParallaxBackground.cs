/*
 * Scrolls two background sprites on a Rigidbody as a parallax layer. While playing and while the
 * player reaches a new furthest X, the body's velocity eases toward a fraction of the player's
 * velocity; otherwise the body stops. The two sprites leapfrog, so whichever one has scrolled past
 * the left screen edge is moved to the right edge of the other.
 */
using UnityEngine;

public class ParallaxBackground : MonoBehaviour
{
    public float parallaxSpeed = 0.5f;
    
    public SpriteRenderer background1;
    public SpriteRenderer background2;

    private Rigidbody body;            //Ссылка на родительское физическое тело
    private Rigidbody player;

    private float lastPlayerPositionX;

    void Start()
    {
        body = GetComponent<Rigidbody>();
        player = FindObjectOfType<PlayerController>().GetComponent<Rigidbody>();
        lastPlayerPositionX = player.position.x;

        if ((float)Screen.width / Screen.height > 2)
        {
            background1.transform.localScale *= 1.1f;
            background2.transform.localScale *= 1.1f;
        }

        // Places background2 directly right of background1, so the pair starts seamless.
        MoveBackground(background2, background1);
    }

	void Update ()
    {
        if (!Gameplay.Instance.isPlaying())
        {
            body.velocity = Vector3.zero;
            return;
        }

        if (player.position.x > lastPlayerPositionX)
        {
            lastPlayerPositionX = player.position.x;

            // Example: a player X velocity of 20 and a parallaxSpeed of 0.5 give a target of 10,
            // approached by a tenth of the remaining gap each frame.
            Vector3 targetVelocity = Vector3.right.normalized * player.velocity.x * parallaxSpeed;
            body.velocity = Vector3.Lerp(body.velocity, targetVelocity, 0.1f);          //Считаем скорость, нужную для параллакса
            if (isBackgroundHidden(background1, background2))
            {
                MoveBackground(background1, background2);
            }
            else if (isBackgroundHidden(background2, background1))
            {
                MoveBackground(background2, background1);
            }
        }
        else
        {
            body.velocity = Vector3.zero;
        }
    }

    //Сдвигает задний фон на ширину экрана вправо
    private void MoveBackground(SpriteRenderer bgMove, SpriteRenderer bgStay)
    {
        bgMove.transform.position = bgStay.transform.position + Vector3.right * bgStay.bounds.size.x;
    }

    //Проверяет, скрылся ли за левой гранью кадры задний фон
    private bool isBackgroundHidden(SpriteRenderer bg, SpriteRenderer other)
    {
        if (bg.transform.position.x < other.transform.position.x)
        {
            // Because of the 10-unit margin, a sprite counts as hidden only after its right edge
            // is 10 units past the view edge.
            float leftScreenX = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, bg.transform.position.z)).x - 10;
            float rightSpriteX = bg.transform.position.x + bg.bounds.size.x / 2;

            if (rightSpriteX <= leftScreenX)
            {
                return true;
            }
        }
        return false;
    }
}

using UnityEngine;

public class CoinAnimation : MonoBehaviour
{
    // Start is called before the first frame update
    float Speed = 400;
    void Start()
    {
        // The integer overload excludes the upper bound, giving 300 to 399 degrees per second; at
        // 360 one full turn takes 1 s.
        Speed = Random.Range(300, 400);
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(Vector3.up * Time.deltaTime * Speed);
    }

    public void HideCoin()
    {
        // Deactivates rather than destroys, so the coin can be re-enabled.
        this.gameObject.SetActive(false);
    }
}

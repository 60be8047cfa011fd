/*
 * Turns the character left or right from the horizontal input axis each frame, keeping the last
 * facing at zero input, and feeds the axis magnitude to the animator's Forward parameter.
 */
using UnityEngine;

public class CharacterMotion : MonoBehaviour
{
    private Animator animator;

    void Start()
    {
        this.animator = this.GetComponent<Animator>();
    }

    void Update()
    {

        float x_axis = Input.GetAxis("Horizontal");
        Vector3 charRotation = transform.localEulerAngles;

        if (x_axis < 0.0f)
            charRotation.y = 180f; // face left

        else if (x_axis > 0.0f)
            charRotation.y = 0.0f; // face right

        transform.localRotation = Quaternion.Euler(charRotation);

        this.animator.SetFloat("Forward", Mathf.Abs(x_axis));
    }
}

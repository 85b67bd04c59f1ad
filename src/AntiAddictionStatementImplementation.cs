/*
 * Shows a statement screen for a fixed time: Update sums scaled frame time and loads the
 * JungleTutorial scene once the total exceeds TimeToShow, three seconds by default.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AntiAddictionStatementImplementation : MonoBehaviour
{
    private float timer = 0;
    public float TimeToShow = 3f;
   
    private void Update()
    {
        timer = timer + Time.deltaTime;
        if (timer > TimeToShow)
        {
            SceneManager.LoadScene("JungleTutorial");
        }
    }
}

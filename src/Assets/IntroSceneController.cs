/*
 * Runs a two-step intro screen. Start fills in the story and control texts and hides the controls
 * and the image. The first Space press swaps the story for the controls and image, and the second
 * loads the Game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

public class IntroSceneController : MonoBehaviour
{
    public TextMeshProUGUI introText;
    public TextMeshProUGUI controlText;
    public Image displayImage;

    /// <summary>
    /// True while the story text is showing; it decides what the next Space press does.
    /// </summary>
    private bool isFirstTextDisplayed = true;

    private void Start()
    {
        introText.text = "Acordaste nesta casa. Não sabes como vieste aqui parar, mas sentes que não estás sozinho... e que o que quer que esteja aqui não te quer bem.\n\nO ar é denso e pesado. Há uma sensação crescente de desconforto dentro de ti, uma vontade instintiva de fugir.\n\nAlgo nesta casa está terrivelmente errado...";
        controlText.text = "Andar é no WASD, clica no I para acederes ao Inventário e todos os itens interagíveis mostram um cursor de mão igual ao que vemos em baixo.";
        controlText.gameObject.SetActive(false);
        
        // The image is optional, so a null one is skipped both here and in Update.
        if (displayImage != null){
            displayImage.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        // GetKeyDown is true only on the frame of the press, so one press cannot trigger both
        // steps.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (isFirstTextDisplayed)
            {
                introText.gameObject.SetActive(false);
                controlText.gameObject.SetActive(true);
                if (displayImage != null)
                {
                    displayImage.gameObject.SetActive(true);
                }
                isFirstTextDisplayed = false;
            }
            else
            {
                SceneManager.LoadScene("Game");
            }
        }
    }
}

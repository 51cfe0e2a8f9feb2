/*
 * Stages a character and ball for customisation. Activate resets the animators and shows the
 * object. It also gives every renderer whose shared material name starts with
 * "mat_football_player", and the ball, a private material copy, then applies the chosen strip,
 * ball, name and number. The remaining methods drive the camera and player animators, play sounds
 * and swap textures or text. ChangeStripTexture and ChangeBallTexture need Activate to have run
 * first, because that is where the material copies are created.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using MetaGame;

public class SponsorWall : MonoBehaviour
{
    [SerializeField]
    private Animator cameraAnimator;
    [SerializeField]
    private Animator playerAnimator;

    [SerializeField]
    private MeshRenderer ballRenderer;
    [SerializeField]
    private GameObject character;

    [SerializeField]
    private TextMeshPro characterName;
    [SerializeField]
    private TextMeshPro characterNumber;

    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioClip unlockSound;
    [SerializeField]
    private AudioClip tickSound;

    private Material characterMaterial;
    private Material ballMaterial;

    /// <summary>
    /// Puts both animators back to the far view and clears any pending strip trigger. Unity also
    /// calls a method with this name in the editor when the component is added or reset.
    /// </summary>
    private void Reset()
    {
        cameraAnimator.SetBool("closeup", false);
        playerAnimator.SetBool("closeup", false);
        playerAnimator.ResetTrigger("strip_selected");
    }

    public void Activate(StoreItemData strip, StoreItemData ball, string name, string number)
    {
        Reset();
        gameObject.SetActive(true);

        //Change Character Texture
        MeshRenderer[] allMaterials = character.GetComponentsInChildren<MeshRenderer>(true);
        List<MeshRenderer> charMaterials = new List<MeshRenderer>();

        foreach (MeshRenderer mesh in allMaterials)
        {
            // Renderers are picked by the name of their shared material, so only meshes using the
            // football player material are retextured.
            if (mesh.sharedMaterial.name.StartsWith("mat_football_player"))
            {
                charMaterials.Add(mesh);
            }
        }
        // One material copy is shared by all matching renderers, so a single mainTexture change
        // retextures them all without touching the shared asset. The copies are made on the
        // first Activate and reused by the later ones.
        if (characterMaterial == null)
        {
            // The first call needs at least one matching renderer, because the copy is taken from
            // the first match.
            characterMaterial = new Material(charMaterials[0].sharedMaterial);
            ballMaterial = new Material(ballRenderer.sharedMaterial);
        }

        ballRenderer.material = ballMaterial;
        foreach (MeshRenderer mesh in charMaterials)
        {
            // Assigning the same copy to every match means one mainTexture change retextures them
            // all.
            mesh.material = characterMaterial;
        }

        ChangeStripTexture(strip.texture, strip.textColor);
        ChangeBallTexture(ball.texture);
        characterName.text = name;
        characterNumber.text = number;
    }

    public void Deactivate()
    {
        // Deactivates first and resets afterwards, the reverse of the order used in Activate.
        gameObject.SetActive(false);
        Reset();
    }

    public void PlayUnlockSound()
    {
        audioSource.PlayOneShot(unlockSound);
    }

    public void PlayTickSound()
    {
        audioSource.PlayOneShot(tickSound);
    }

    public void CloseUp(bool closeup)
    {
        cameraAnimator.SetBool("closeup", closeup);
        playerAnimator.SetBool("closeup", closeup);
    }

    public void UnlockStrip()
    {
        cameraAnimator.SetBool("closeup", false);
        playerAnimator.SetBool("closeup", false);
        // Clearing the trigger before setting it ensures that exactly one pending strip_selected
        // is fired, even if an earlier one was never consumed.
        playerAnimator.ResetTrigger("strip_selected");

        playerAnimator.SetTrigger("strip_selected");
    }

    public void ChangeStripTexture(Texture tex, Color textColor)
    {
        // Only the private copy changes, so other users of the shared asset keep their texture.
        characterMaterial.mainTexture = tex;
        characterName.color = textColor;
        characterNumber.color = textColor;
    }

    public void ChangeBallTexture(Texture tex)
    {
        ballMaterial.mainTexture = tex;
    }

    public void ChangeCharacterName(string text)
    {
        characterName.text = text;
    }

    public void ChangeCharacterNumber(string text)
    {
        characterNumber.text = text;
    }
}

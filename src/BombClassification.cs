/*
 * On Awake, writes the manual's bomb classification into the attached TextMeshPro text.
 */
using Assets.Scripts.Manual;
using TMPro;
using UnityEngine;

public class BombClassification : MonoBehaviour
{
    void Awake()
    {
        GetComponent<TextMeshPro>().text = ManualMetaData.BOMB_CLASSIFICATION;
    }
}

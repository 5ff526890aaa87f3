/*
 * Declares a class with no fields or methods.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GooglePlayDownloader
{
}

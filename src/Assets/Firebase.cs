/*
 * Declares a class that derives from Singleton of itself and adds no members of its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FirebaseMessagingManager: Singleton<FirebaseMessagingManager>
{
}

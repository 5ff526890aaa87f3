/*
 * Declares an empty singleton component whose behaviour comes entirely from
 * `SingletonMonoBehaviour`.
 */
using UnityEngine;
using UnityEngine.Networking;

public class InternetChecker : SingletonMonoBehaviour<InternetChecker>
{ 
}

/*
 * Static helpers that write a tagged message to the Unity console, coloured through rich-text
 * tags, with one colour per helper.
 */
using UnityEngine;

public class Log : MonoBehaviour {

    public static void Bridator(object msg) {
        Debug.Log("<color='yellow'>Bridator: " + msg + "</color>");
    }

    public static void solvorio(object msg) {
        Debug.Log("<color='fuchsia'>Solvorio: " + msg + "</color>");
    }

    public static void jalvaza(object msg) {
        Debug.Log("<color='aqua'>Jalvaza: " + msg + "</color>");
    }

    public static void dalnovio(object msg) {
        Debug.Log("<color='orange'>Dalnovio: " + msg + "</color>");
    }

}

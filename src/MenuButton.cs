/*
 * A UI Button subclass that adds no members of its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuButton : Button {

}

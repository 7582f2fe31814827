/*
 * Draws on-screen action buttons over marked key objects in the scene and sends presses to the
 * lobby's current location. KeyObjects, Type and Where are parallel arrays read at the same index;
 * Awake publishes the instance through Self and shows an error dialog when their lengths differ.
 * Draw calls GUI.Button, so it has to run inside an IMGUI pass.
 */
using System;
using UnityEngine;

public class CurrentScene : MonoBehaviour
{
    public static CurrentScene Self;

    public Transform[] KeyObjects;
    public SpecialHexCellParams.CellType[] Type;
    public string[] Where;

    public void Stop()
    {
        // Destroys the whole GameObject at once, not at the end of the frame.
        DestroyImmediate(gameObject);
        
    }

    private void Awake()
    {
        Self = this;
        // A length mismatch only raises a dialog; Awake carries on.
        if (KeyObjects.Length != Type.Length || Type.Length != Where.Length)
        {
            DialogBox.AddDialogBox("map error!", "OK", null, null, null, 6);
        }
    }

    public void Draw()
    {

        for (int i = 0; i < KeyObjects.Length; i ++)
        {
            if (KeyObjects[i] != null)
            {
                // The anchor is 1.5 units above the object, and y is flipped because screen space
                // starts at the bottom while GUI rectangles start at the top.
                var position = (Vector2)HexCursor.Self.Camera0.WorldToScreenPoint(KeyObjects[i].position + Vector3.up * 1.5f);
                position.y = Screen.height - position.y;
                // Clamps keep the 98-pixel button on screen: y stays within [0, height−98] and x
                // within [49, width−49], and the rectangle is drawn from x−50.
                if (position.y > Screen.height - 98)
                {
                    position.y = Screen.height - 98;
                }
                if (position.y < 0)
                {
                    position.y = 0;
                }
                if (position.x > Screen.width - 49)
                {
                    position.x = Screen.width - 49;
                }
                if (position.x < 49)
                {
                    position.x = 49;
                }
                // The Home button appears only after a battle with HP above 0, and pressing it
                // stops the current location. Other buttons also appear when the player is within
                // 3 units on their own turn, and they reload the location using Where and Type.
                if (Type[i] == SpecialHexCellParams.CellType.Home)
                {
                    if (StartGame.Player1.Status == Player.BasicStatus.AfterBattle && StartGame.Player1.HP > 0)
                    if (GUI.Button(new Rect(position.x - 50, position.y, 98, 98), GuiInterface.Textures[172],
                        "ActionButton"))
                    {
                        Lobby.self.CurrentLocation.Stop();
                    }
                }
                else if (StartGame.Player1.Status == Player.BasicStatus.AfterBattle && StartGame.Player1.HP > 0 ||
                    Vector3.Distance(KeyObjects[i].position, Lobby.self.CurrentLocation.GetPlayer().GO.transform.position) < 3 && StartGame.Player1.YouTurn)
                {
                    if (GUI.Button(new Rect(position.x - 50, position.y, 98, 98), GuiInterface.Textures[171], "ActionButton"))
                    {
                        Lobby.self.CurrentLocation.Reload(Where[i], Type[i]);
                    }
                }
            }
        }

    }

}

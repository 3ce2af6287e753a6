/*
 * Holds the scene's stunt shop and in-game HUD; GameControllerBase reaches the HUD through it.
 */
using UnityEngine;

public class CanvasManager : SinglentonMonoBehaviour<CanvasManager>
{
	public StuntShopManager stuntShopManager;
	public InGameCanvasController inGameCanvas;
}

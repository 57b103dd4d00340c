/*
 * Declares the callback type that receives a saved DisplayGasInfo.
 */
using Xamarin.Forms;
using App.Classes.DTOs;

namespace App.Classes.Screens
{
	public static class HandlerInterface
	{
		public delegate void DisplayGasInfoSavedHandler(DisplayGasInfo displayGasInfo);
	}
}

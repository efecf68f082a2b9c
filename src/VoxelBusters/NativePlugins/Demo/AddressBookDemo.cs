/*
 * Declares the fields of a contacts demo: an array of contacts, their pictures, a scroll view and
 * row sizing, capped at 50 contacts.
 */
namespace VoxelBusters.NativePlugins.Demo
{
	using UnityEngine;
	using Utility;

	public class AddressBookDemo : NPDisabledFeatureDemo
	{
		private AddressBookContact[] m_contactsInfo				= null;
		private Texture[] m_contactPictures						= null;

		private GUIScrollView m_contactsScrollView				= null;

		private float m_eachColumnWidth							= 0;
		private float m_eachRowHeight							= 150f;	

		private int m_maxContactsToRender						= 50;
	}
}

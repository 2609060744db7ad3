/*
 * Declares a class with no members, fields or methods.
 */
using UnityEngine;

public class ExportAssetBundles {

	
}

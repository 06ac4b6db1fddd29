/*
 * Exposes a static instance slot and a public repeat-check interval, 120 by default.
 */
using UnityEngine;
using System.Security.Cryptography;

public class LicenseManager : MonoBehaviour
{
	public static LicenseManager Instance;
	
	public float repeatCheckInterval = 120.0f;
}

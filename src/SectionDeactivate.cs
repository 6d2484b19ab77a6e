/*
 * Returns the whole section object to its pool when the section is deactivated.
 */
using UnityEngine;

public class SectionDeactivate : MonoBehaviour
{
  void Awake()
  {
    Section section = GetComponent<Section>();
    section.HandleDeactivate += OnDeactivate;
  }

  void OnDeactivate()
  {
    GetComponent<NoPoolInstance>().ReturnToPool();
  }
}

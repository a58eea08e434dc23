/*
 * A Page subclass that adds nothing and keeps all inherited open, close and dialog behaviour.
 */
using UnityEngine;

public class DonePage : Page {

    public DonePage() : base()
    { }
}

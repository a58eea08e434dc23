/*
 * A Page subclass that adds nothing and keeps all inherited open, close and dialog behaviour.
 */
using UnityEngine;

public class GameplayPage : Page {

    public GameplayPage() : base()
    { }
}

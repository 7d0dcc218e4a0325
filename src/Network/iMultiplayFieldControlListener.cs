/*
 * Callbacks for field data: arrays of player logins, field state and a per-frame Update.
 */
namespace Samurai.Network
{
    public interface iMultiplayFieldControlListener
    {
        void OnMultiplayFieldPlayerLoginRutine(Field.FieldRpc.MultiplayFieldPlayerLogin[] logins);

        void OnMultiplayFieldRutine(Field.FieldRpc.MultiplayField field);

        void Update();
    }
}

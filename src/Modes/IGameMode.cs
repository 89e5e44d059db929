/*
 * Contract for game modes; every call receives the shared Game instance.
 */
using AimTrainerPro.Core;

namespace AimTrainerPro.Modes;

public interface IGameMode
{
    string Name { get; }
    void Init(Game game);
    void Update(Game game, float deltaTime);
    void Draw(Game game);
    void OnClick(Game game);
}

/// <summary>
/// Task lifecycle contract: two init steps, run, update, pause/resume, stop, success/failure hooks.
/// </summary>
public interface ITask
{
    void InitData();

    void InitLogic();

    void Run();

    void Update();

    void OnPause();

    void OnResume();

    void Stop();

    void OnSuccess();

    void OnFailed();
}

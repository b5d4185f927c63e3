# Removes what Flip Clock Setup installed for the current user.
$dir = Join-Path $env:LOCALAPPDATA 'FlipNest'
$desktop = [Environment]::GetFolderPath('DesktopDirectory')
Remove-Item -LiteralPath (Join-Path $desktop 'Flip Clock.lnk'), (Join-Path $desktop 'Flip Clock Settings.lnk') -ErrorAction SilentlyContinue
$key = 'HKCU:\Control Panel\Desktop'
if ((Get-ItemProperty -Path $key -ErrorAction SilentlyContinue).'SCRNSAVE.EXE' -eq (Join-Path $dir 'Flip Clock.scr')) {
    Remove-ItemProperty -Path $key -Name 'SCRNSAVE.EXE'
    Set-ItemProperty -Path $key -Name 'ScreenSaveActive' -Value '0'
}
Remove-Item -Path 'HKCU:\Software\FlipNest' -Recurse -ErrorAction SilentlyContinue
Remove-Item -LiteralPath $dir -Recurse -Force -ErrorAction SilentlyContinue

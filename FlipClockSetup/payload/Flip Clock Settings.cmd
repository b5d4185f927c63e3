@echo off
start "" "%~dp0Flip Clock.scr" /c

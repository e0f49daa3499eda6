CREATE TABLE tbLanguage (tbLanguage_ID bigserial PRIMARY KEY, boLanguageId text, isoCode text);
CREATE TABLE tbCountry (tbCountry_ID bigserial PRIMARY KEY, boCountryId text, description text, isoCode text);
CREATE TABLE tbLocale (tbLocale_ID bigserial PRIMARY KEY, boLocaleId text, tbLanguage_ID bigint, tbCountry_ID bigint);
CREATE TABLE tbGlobalSettings (tbGlobalSettings_ID bigserial PRIMARY KEY, boGlobalSettingsId text, smtpServer text, selectTopNumber integer, enableWorkingTimes boolean, tbLocale_ID bigint);
INSERT INTO tbGlobalSettings (boGlobalSettingsId, smtpServer, selectTopNumber) VALUES ('default', '127.0.0.1', 500);

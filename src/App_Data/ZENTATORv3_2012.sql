-- The Zentator front-office database (catalog ZENTATORv3_2012; ZENTATOR_OTEL1 is made from it too),
-- in its plainest working form for ZentatorWs: tables, views, routines and the sample data of one
-- small hotel. PostgreSQL's SQL, run behind the SQL Server stand-in after stubs/tsql.sql.
SET search_path = dbo;

CREATE TABLE "user" (userid integer PRIMARY KEY, kodu varchar(20), adi varchar(50), sifresi varchar(50));
CREATE TABLE config (progname varchar(50), sectionstr varchar(50), keyname varchar(50), valuestr varchar(250));
CREATE TABLE sayaclar (tablename varchar(50), sirano integer);
CREATE TABLE log (tarih timestamp, saat varchar(11), "user" varchar(20), "table" varchar(30), islem varchar(30),
    kayitno varchar(20), degisiklik varchar(250), icerik1 text);
CREATE TABLE ptarih (tarih timestamp);
CREATE TABLE depart (kodu varchar(10), adi varchar(50), tur char(1));
CREATE TABLE gelirgrup (kodu varchar(10), adi varchar(50), kdv integer);
CREATE TABLE odatip (odatipid integer PRIMARY KEY, odatip varchar(10), odatipadi varchar(50), kisiopsiyon varchar(20),
    odatipresim varchar(100), ozellikleri varchar(250), webozellik varchar(250), sayisi integer, yataksayisi integer);
CREATE TABLE odalar (odano varchar(10), odatipi varchar(10));
CREATE TABLE pantipi (pantipi varchar(10), adi varchar(50));
CREATE TABLE acenta (acentaid integer PRIMARY KEY, kodu varchar(15), unvani varchar(100), email varchar(100),
    tel1 varchar(20), tel2 varchar(20), doviz varchar(5), gonderenturu integer);
CREATE TABLE acenta_fiyat (id integer PRIMARY KEY, acentaid integer, odatipi varchar(10), bas timestamp, bitis timestamp,
    dbl numeric(18,2), sng numeric(18,2), trp numeric(18,2), quad numeric(18,2), ek numeric(18,2), kcck1 numeric(18,2),
    bcck1 numeric(18,2), kontratadi varchar(50), ktarihbas timestamp, ktarihson timestamp, odatipleri varchar(100), uyruklar varchar(100));
CREATE TABLE aksiyon2 (aksiyon2id integer PRIMARY KEY, acentaid integer, kodu varchar(20), aciklama varchar(100),
    aksindirimid integer, aksiyonsirano integer, aksiyontanimid integer, aktif integer, birlikteuygulanamaz varchar(100),
    birlikteuygulanir varchar(100), eksartlar varchar(250), fkodu integer, gecerligirisgunleri varchar(20),
    gecerlikalisgunleri varchar(20), ind numeric(18,2), kalisagore integer, mansecilir integer, maxgun varchar(10),
    mingelissayisi integer, mingun varchar(10), odatipleri varchar(100), periodbas timestamp, periodson timestamp,
    rezalisbas timestamp, rezalisson timestamp, tekbasinauygula integer, uygbastarih timestamp, uygbitistarih timestamp,
    uygulamasekli integer, uyruklar varchar(100));
CREATE TABLE res (kno integer PRIMARY KEY, rezno varchar(30), durum char(1), acentaid integer, odatipi varchar(10),
    oda integer DEFAULT 1, odano varchar(10) DEFAULT '', mid1 integer, madi1 varchar(100), muyruk1 varchar(10),
    citarihi timestamp, couttarihi timestamp, kisi integer, cocuk integer, cocuk2 integer, bebek integer, pan varchar(10),
    odafiyati numeric(18,2), dovizkodu varchar(5), dovizkuru numeric(18,4), toplamt numeric(18,2), odenen numeric(18,2),
    yataktipi varchar(20), ccinfo varchar(100), ccinfo2 varchar(100), agencyprmcode varchar(50), santral integer,
    paytv integer, cctype varchar(10), kyapan varchar(50), market varchar(20), kaynak varchar(20), vip varchar(10),
    rezdurumid integer, onodeme numeric(18,2), onodemetarihi timestamp);
CREATE TABLE rezkisi (kno integer, mid integer, sira integer, ad varchar(50), soyad varchar(50), ktipi varchar(10),
    mkartno varchar(30), mpin varchar(10));
CREATE TABLE misafir (mid integer PRIMARY KEY, ad varchar(50), soyad varchar(50), adi varchar(100), cinsiyeti char(1),
    dogumtarihi timestamp, dogumyeri varchar(50), uyruk varchar(10), kimlikno varchar(30), vatno varchar(30),
    email varchar(100), tel1 varchar(20), tel2 varchar(20), tel3 varchar(20), tel4 varchar(20), tel5 varchar(20),
    adres1 varchar(100), adres2 varchar(100), sehir varchar(50), ulke varchar(50), guncellemetarihi timestamp);
CREATE TABLE paytvcin (kno integer, odano varchar(10), madi varchar(50), uyruk varchar(10));
CREATE TABLE santralcin (kno integer, odano varchar(10), madi varchar(50), uyruk varchar(10));
CREATE TABLE wakeup (wupid integer PRIMARY KEY, odano varchar(10), tarih timestamp, saat timestamp, aciklama varchar(100), statu integer);
CREATE TABLE ichat (kodu varchar(10), yeri varchar(20), kullanici varchar(20));
CREATE TABLE santral (tarih timestamp, saat timestamp, ichat varchar(10), arananno varchar(30), sure varchar(10),
    kontur varchar(10), fiyat numeric(18,2), note varchar(250));
CREATE TABLE teltarife (ulkekodu varchar(10), fiyat numeric(18,2));
CREATE TABLE folyoisl (folyoislid serial PRIMARY KEY, tarih timestamp, saat timestamp, folyono integer, ilkkno integer,
    dept varchar(10), gelirgrubu varchar(10), kisino varchar(5), eno varchar(20), note varchar(250), borc numeric(18,2),
    doviztutar numeric(18,2), dovizkodu varchar(5), stokid integer, stokadet integer, yetkili varchar(20));
CREATE TABLE dovizisl (kodu varchar(5), tarih timestamp, kur1 numeric(18,4), kur2 numeric(18,4), kur3 numeric(18,4));
CREATE TABLE rezonodeme (onodemeid integer, kno integer, tarih timestamp, departman varchar(10), kisino varchar(5),
    aciklama varchar(250), tutar numeric(18,2), dovizkodu varchar(5), doviztutar numeric(18,2), yetkili varchar(20), kurno integer);
CREATE TABLE rezkredikarti (kno integer, kartno varchar(30), kartsonkullanma varchar(10), kartcvv2 varchar(5));
CREATE TABLE stok (stokid integer PRIMARY KEY, kodu varchar(20), adi varchar(50), grup varchar(10), sfiyat1 numeric(18,2), sdepart varchar(50));
CREATE TABLE stokgrup (kodu varchar(10), adi varchar(50));
CREATE TABLE adisyon (adisyonid integer PRIMARY KEY, tarih timestamp, depkodu varchar(10), adisyonno varchar(20),
    garsonkodu varchar(10), masano varchar(10), asaati timestamp, kisi integer, toplam numeric(18,2), fiscounter integer,
    mkno integer, muskartno varchar(30), fkisino varchar(5));
CREATE TABLE masalar (depart varchar(10), masano varchar(10), kisis integer, xpos integer, ypos integer, statu integer, aciklama varchar(50));

-- Views the service reads.
CREATE VIEW cin AS SELECT * FROM res WHERE durum = 'I';
CREATE VIEW qres AS SELECT res.*, a.kodu AS acenta, res.odatipi AS vodatipi FROM res LEFT JOIN acenta a ON a.acentaid = res.acentaid;
CREATE VIEW qfo4_rezkisi AS
    SELECT rk.*, r.odano, r.durum, r.citarihi, r.couttarihi, m.uyruk
    FROM rezkisi rk JOIN res r ON r.kno = rk.kno LEFT JOIN misafir m ON m.mid = rk.mid;
CREATE VIEW qfo4_rezmisafir AS
    SELECT r.kno, r.rezno, r.durum, r.odano, r.odatipi, r.pan, r.citarihi, r.couttarihi, r.kisi, r.cocuk, r.odafiyati,
        r.dovizkodu, r.onodeme, a.kodu AS acenta, rk.mid, rk.sira, isnull(m.ad, rk.ad) AS ad, isnull(m.soyad, rk.soyad) AS soyad, m.uyruk
    FROM res r LEFT JOIN acenta a ON a.acentaid = r.acentaid LEFT JOIN rezkisi rk ON rk.kno = r.kno LEFT JOIN misafir m ON m.mid = rk.mid;
CREATE VIEW qfo4_folyoisl AS
    SELECT f.*, d.adi AS islemturuadi, f.borc AS tutar FROM folyoisl f LEFT JOIN depart d ON d.kodu = f.dept;
CREATE VIEW vw_wifi AS
    SELECT r.odano, m.vatno AS tckimlikno, m.kimlikno AS pasaportno, to_char(m.dogumtarihi, 'YYYY-MM-DD') AS dogumtarihi,
        r.kno, m.uyruk, isnull(m.ad, rk.ad) AS ad, isnull(m.soyad, rk.soyad) AS soyad, r.citarihi AS basla, r.couttarihi AS bitis
    FROM res r JOIN rezkisi rk ON rk.kno = r.kno LEFT JOIN misafir m ON m.mid = rk.mid WHERE r.durum = 'I';
CREATE VIEW vw_doviz_sonkur AS
    SELECT DISTINCT ON (kodu) kodu AS skodu, kur3 AS skur3 FROM dovizisl ORDER BY kodu, tarih DESC;

-- Free rooms per day and room type: the type's rooms less the booked or in-house ones staying that night.
CREATE FUNCTION fnfo4_get_availability(start_date date, end_date date)
RETURNS TABLE (tarih timestamp, odatipi varchar, bos integer) LANGUAGE sql STABLE AS $$
    SELECT day, t.odatip, t.sayisi - (SELECT COALESCE(SUM(r.oda), 0) FROM res r
        WHERE r.odatipi = t.odatip AND r.durum IN ('R', 'I') AND r.citarihi <= day AND r.couttarihi > day)::integer
    FROM odatip t CROSS JOIN generate_series(start_date::timestamp, end_date::timestamp, interval '1 day') AS day
    ORDER BY t.odatipid, day
$$;

-- The rate of a currency (rate type 1, 2 or 3) on the latest day up to the given date; 1 for TL.
CREATE FUNCTION fnget_kur(day timestamp, currency varchar, rate_type integer) RETURNS numeric LANGUAGE sql STABLE AS $$
    SELECT CASE WHEN isnull(currency, 'TL') IN ('TL', 'TRY') THEN 1 ELSE
        (SELECT CASE rate_type WHEN 1 THEN d.kur1 WHEN 2 THEN d.kur2 ELSE d.kur3 END FROM dovizisl d
         WHERE d.kodu = currency AND d.tarih <= day ORDER BY d.tarih DESC LIMIT 1) END
$$;

-- Books a reservation (status R) for the agency, numbered from SAYACLAR, and returns its KNO.
CREATE FUNCTION sp_saveres(acentakodu varchar, ci timestamp, co timestamp, oda integer, kisi integer, cck integer,
    cck2 integer, uyruk varchar, odafiyati double precision, dovizkuru double precision, pan varchar, odatipi varchar,
    odenen double precision, yataktipi varchar, ccinfo varchar, ccinfo2 varchar, agencyprmcode varchar)
RETURNS TABLE ("KNO" integer) LANGUAGE plpgsql AS $$
DECLARE
    new_kno integer;
BEGIN
    SELECT s.sirano INTO new_kno FROM sayaclar s WHERE s.tablename = 'RES' FOR UPDATE;
    IF new_kno IS NULL THEN
        new_kno := (SELECT COALESCE(MAX(r.kno), 0) + 1 FROM res r);
        INSERT INTO sayaclar (tablename, sirano) VALUES ('RES', new_kno + 1);
    ELSE
        UPDATE sayaclar SET sirano = sirano + 1 WHERE tablename = 'RES';
    END IF;
    INSERT INTO res (kno, durum, acentaid, odatipi, oda, muyruk1, citarihi, couttarihi, kisi, cocuk, cocuk2, bebek, pan,
        odafiyati, dovizkodu, dovizkuru, odenen, yataktipi, ccinfo, ccinfo2, agencyprmcode, kyapan)
    SELECT new_kno, 'R', a.acentaid, sp_saveres.odatipi, sp_saveres.oda, uyruk, ci, co, sp_saveres.kisi, cck, cck2, 0,
        sp_saveres.pan, sp_saveres.odafiyati, a.doviz, sp_saveres.dovizkuru, sp_saveres.odenen, sp_saveres.yataktipi,
        sp_saveres.ccinfo, sp_saveres.ccinfo2, sp_saveres.agencyprmcode, 'WEBSERVIS'
    FROM acenta a WHERE a.kodu = acentakodu;
    RETURN QUERY SELECT new_kno;
END
$$;

-- Free rooms and the agency's contract price per day and room type for a stay of kisi adults and two kinds of children.
CREATE FUNCTION sp_getroomprice(tarih1 timestamp, tarih2 timestamp, acentakodu varchar, kisi integer, cck integer, cck2 integer)
RETURNS TABLE (tarih timestamp, odatipi varchar, "Room" integer, "Price" double precision, dovizkodu varchar, maxkisi integer)
LANGUAGE sql STABLE AS $$
    SELECT f.tarih, f.odatipi, f.bos,
        (CASE WHEN kisi <= 1 THEN p.sng WHEN kisi = 2 THEN p.dbl WHEN kisi = 3 THEN p.trp ELSE p.quad END
            + cck * isnull(p.kcck1, 0) + cck2 * isnull(p.bcck1, 0))::double precision,
        a.doviz, t.yataksayisi
    FROM fnfo4_get_availability(tarih1::date, (tarih2 - interval '1 day')::date) f
    JOIN odatip t ON t.odatip = f.odatipi
    JOIN acenta a ON a.kodu = acentakodu
    LEFT JOIN acenta_fiyat p ON p.acentaid = a.acentaid AND p.odatipi = f.odatipi AND f.tarih BETWEEN p.bas AND p.bitis
    ORDER BY f.tarih, t.odatipid
$$;

-- Sample data: one small hotel.
INSERT INTO "user" VALUES (1, 'WS', 'Web Servis', '1234'), (2, 'CRMWS', 'CRM Servis', 'crm123'),
    (3, 'AYSE', 'Ayşe Yılmaz', 'ayse'), (4, 'MEHMET', 'Mehmet Kaya', 'mehmet');
INSERT INTO config VALUES
    ('HOTEL', 'Online Banka Odeme', 'Banka URL', 'http://127.0.0.1:8099/cc5ApiServer'),
    ('HOTEL', 'Online Banka Odeme', 'Name', 'zentatorapi'),
    ('HOTEL', 'Online Banka Odeme', 'Password', 'bankstandin'),
    ('HOTEL', 'Online Banka Odeme', 'ClientId', '700100000');
INSERT INTO sayaclar VALUES ('RES', 100), ('REZONODEME', 2);
INSERT INTO ptarih VALUES ('2026-12-10');
INSERT INTO log VALUES ('2026-12-09', '10:15:00', 'AYSE', 'MISAFIR', 'UPDATE', '1', 'TEL1', NULL),
    ('2026-12-09', '11:00:00', 'AYSE', 'RES', 'UPDATE', '1', 'ODANO', NULL),
    ('2026-12-10', '09:30:00', 'MEHMET', 'RES', 'INSERT', '4', 'YENI', NULL),
    ('2025-05-01', '12:00:00', 'MEHMET', 'RES', 'INSERT', '6', 'YENI', NULL);
INSERT INTO depart VALUES ('07', 'Telefon', 'B'), ('10', 'Restoran', 'B'), ('11', 'Bar', 'B'), ('56', 'Mobil Uygulama', 'B'),
    ('60', 'Nakit', 'A'), ('63', 'Kredi Kartı', 'A');
INSERT INTO gelirgrup VALUES ('12', 'Telefon', 20), ('20', 'İçecek', 20), ('36', 'Yiyecek', 10);
INSERT INTO odatip VALUES (1, 'DBL', 'Double Room', '1,2,3', 'dbl.jpg', 'Balkon, Deniz Manzarası', 'Sea view', 10, 3),
    (2, 'SNG', 'Single Room', '1', 'sng.jpg', 'Bahçe Manzarası', 'Garden view', 5, 1),
    (3, 'SUI', 'Suite', '2,3,4', 'sui.jpg', 'Jakuzi', 'Jacuzzi', 2, 4);
INSERT INTO odalar VALUES ('101', 'DBL'), ('102', 'DBL'), ('103', 'DBL'), ('201', 'SNG'), ('301', 'SUI');
INSERT INTO pantipi VALUES ('BB', 'Oda Kahvaltı'), ('HB', 'Yarım Pansiyon'), ('AI', 'Her Şey Dahil');
INSERT INTO acenta VALUES (1, 'ONLINE', 'Online Satış', 'online@hotel.example', '02121112233', '02121112234', 'EUR', 2),
    (2, 'TUI', 'TUI Travel', 'res@tui.example', '004930112233', '', 'EUR', 3),
    (3, 'WALKIN', 'Kapıdan Gelen', '', '', '', 'TL', 1);
INSERT INTO acenta_fiyat VALUES
    (1, 1, 'DBL', '2026-01-01', '2031-12-31', 200, 150, 270, 340, 50, 30, 40, 'ONLINE 2026-2031', '2025-10-01', '2031-12-31', 'DBL', ''),
    (2, 1, 'SNG', '2026-01-01', '2031-12-31', 160, 120, 0, 0, 0, 25, 35, 'ONLINE 2026-2031', '2025-10-01', '2031-12-31', 'SNG', ''),
    (3, 1, 'SUI', '2026-01-01', '2031-12-31', 400, 300, 450, 500, 80, 50, 60, 'ONLINE 2026-2031', '2025-10-01', '2031-12-31', 'SUI', ''),
    (4, 2, 'DBL', '2026-01-01', '2031-12-31', 180, 130, 240, 0, 45, 20, 30, 'TUI 2026-2031', '2025-09-01', '2031-12-31', 'DBL', 'DE,AT'),
    (5, 2, 'SNG', '2026-01-01', '2031-12-31', 140, 110, 0, 0, 0, 20, 30, 'TUI 2026-2031', '2025-09-01', '2031-12-31', 'SNG', 'DE,AT'),
    (6, 2, 'DBL', '2024-01-01', '2025-12-31', 170, 120, 230, 0, 40, 20, 30, 'TUI 2024-2025', '2023-09-01', '2025-12-31', 'DBL', 'DE,AT');
INSERT INTO aksiyon2 (aksiyon2id, acentaid, kodu, aciklama, aktif, ind, odatipleri, periodbas, periodson, rezalisbas, rezalisson, mingun, maxgun, uygulamasekli) VALUES
    (1, 1, 'ERKEN', 'Erken Rezervasyon', 1, 15, 'DBL,SUI', '2026-01-01', '2031-10-31', '2025-10-01', '2031-03-31', '3', '30', 1),
    (2, 1, 'UZUN', 'Uzun Konaklama', 1, 10, 'DBL,SNG,SUI', '2026-01-01', '2031-12-31', '2025-10-01', '2031-12-31', '7', '60', 1),
    (3, 1, 'YAZ25', 'Yaz 2025', 1, 20, 'DBL', '2025-05-01', '2025-09-30', '2025-01-01', '2025-09-30', '1', '30', 1),
    (4, 2, 'TUIEB', 'TUI Erken Rezervasyon', 1, 12, 'DBL', '2026-01-01', '2031-10-31', '2025-10-01', '2031-03-31', '3', '30', 1);
INSERT INTO misafir VALUES
    (1, 'Ahmet', 'Demir', 'Ahmet Demir', 'E', '1980-11-29', 'İzmir', 'TR', 'U1234567', '12345678901', 'ahmet@mail.example', '05321112233', '05321112233', '', '', '', 'Alsancak Mah.', 'No 5', 'İzmir', 'Türkiye', NULL),
    (2, 'Elif', 'Demir', 'Elif Demir', 'K', '1984-03-15', 'Ankara', 'TR', 'U7654321', '23456789012', 'elif@mail.example', '05334445566', '', '', '', '', 'Alsancak Mah.', 'No 5', 'İzmir', 'Türkiye', NULL),
    (3, 'Hans', 'Müller', 'Hans Müller', 'E', '1975-07-02', 'Berlin', 'DE', 'C01X00T47', '', 'hans@mail.example', '00491711234567', '', '', '', '', 'Hauptstr. 1', NULL, 'Berlin', 'Deutschland', '2026-12-10 08:00:00'),
    (4, 'Maria', 'Rossi', 'Maria Rossi', 'K', '1990-01-20', 'Roma', 'IT', 'YA1234567', '', 'maria@mail.example', '00393471234567', '', '', '', '', 'Via Roma 10', NULL, 'Roma', 'Italia', NULL),
    (5, 'John', 'Smith', 'John Smith', 'E', '1970-05-05', 'London', 'GB', '533380006', '', 'john@mail.example', '00447700900123', '', '', '', '', 'Baker St. 221', NULL, 'London', 'United Kingdom', NULL),
    (6, 'Anna', 'Schmidt', 'Anna Schmidt', 'K', '1988-09-09', 'Wien', 'AT', 'P4366918', '', 'anna@mail.example', '05443334455', '', '', '', '', 'Ring 3', NULL, 'Wien', 'Österreich', NULL);
INSERT INTO res (kno, rezno, durum, acentaid, odatipi, oda, odano, mid1, madi1, muyruk1, citarihi, couttarihi, kisi, cocuk, cocuk2, bebek,
        pan, odafiyati, dovizkodu, dovizkuru, toplamt, santral, paytv, cctype, kyapan, market, kaynak, vip) VALUES
    (1, 'ONL-1001', 'I', 1, 'DBL', 1, '101', 1, 'Ahmet Demir', 'TR', '2026-12-08', '2026-12-14', 2, 0, 0, 0, 'BB', 200, 'EUR', 35, 1200, 1, 1, 'VIP', 'Ayşe Yılmaz', 'TR', 'WEB', ''),
    (2, 'TUI-2002', 'I', 2, 'DBL', 1, '102', 3, 'Hans Müller', 'DE', '2026-12-09', '2026-12-16', 1, 1, 0, 0, 'HB', 3000, 'TL', 1, 5000, 1, 1, 'STD', 'Mehmet Kaya', 'DE', 'TO', ''),
    (3, '', 'I', 3, 'SNG', 1, '201', 4, 'Maria Rossi', 'IT', '2026-12-09', '2026-12-12', 1, 0, 0, 0, 'BB', 2500, 'TL', 1, 7500, 0, 0, 'STD', 'Ayşe Yılmaz', 'IT', 'WALKIN', ''),
    (4, 'ONL-1004', 'R', 1, 'DBL', 1, '', 5, 'John Smith', 'GB', '2030-06-10', '2030-06-13', 2, 0, 0, 0, 'BB', 300, 'EUR', 36, 900, 0, 0, '', 'Ayşe Yılmaz', 'GB', 'WEB', ''),
    (5, 'TUI-2005', 'R', 2, 'SUI', 1, '', 6, 'Anna Schmidt', 'AT', '2030-06-11', '2030-06-12', 2, 0, 0, 0, 'AI', 400, 'EUR', 36, 400, 0, 0, '', 'Mehmet Kaya', 'AT', 'TO', ''),
    (6, 'ONL-0906', 'O', 1, 'DBL', 1, '103', 1, 'Ahmet Demir', 'TR', '2025-05-01', '2025-05-05', 2, 0, 0, 0, 'BB', 150, 'EUR', 30, 600, 0, 0, '', 'Mehmet Kaya', 'TR', 'COMP', 'VIP7');
INSERT INTO rezkisi VALUES (1, 1, 1, 'Ahmet', 'Demir', 'YTS', '4000100010001001', '1234'), (1, 2, 2, 'Elif', 'Demir', 'YTS', '4000100010001002', NULL),
    (2, 3, 1, 'Hans', 'Müller', 'YTS', '4000200020002003', NULL), (3, 4, 1, 'Maria', 'Rossi', 'YTS', '4000300030003004', NULL),
    (4, 5, 1, 'John', 'Smith', 'YTS', '4000400040004005', NULL), (5, 6, 1, 'Anna', 'Schmidt', 'YTS', '4000500050005006', NULL),
    (6, 1, 1, 'Ahmet', 'Demir', 'YTS', '4000600060006001', NULL);
INSERT INTO wakeup VALUES (1, '101', '2026-12-11', '1900-01-01 07:00:00', 'Uyandırma', 1), (2, '102', '2026-12-11', '1900-01-01 06:30:00', 'Erken Uyandırma', 1),
    (3, '201', '2026-12-10', '1900-01-01 08:00:00', 'Uyandırma', 0);
INSERT INTO ichat VALUES ('1101', '101', NULL), ('1102', '102', NULL), ('1103', '103', NULL), ('1201', '201', NULL), ('1301', '301', NULL),
    ('2001', 'RESEPSIYON', 'AYSE'), ('2002', 'REZERVASYON', 'MEHMET');
INSERT INTO teltarife VALUES ('0049', 2.50), ('0044', 3.00);
INSERT INTO dovizisl VALUES ('EUR', '2026-12-08', 34.90, 35.10, 35.00), ('EUR', '2026-12-09', 35.40, 35.60, 35.50),
    ('EUR', '2026-12-10', 35.90, 36.10, 36.00), ('USD', '2026-12-10', 32.90, 33.10, 33.00);
INSERT INTO folyoisl (tarih, saat, folyono, ilkkno, dept, gelirgrubu, kisino, eno, note, borc, doviztutar, dovizkodu, stokid, stokadet, yetkili) VALUES
    ('2026-12-08', '1900-01-01 20:00:00', 1, 1, '10', '36', '1', 'A100', 'Akşam Yemeği', 450.00, 450.00, 'TL', 0, 0, 'AYSE'),
    ('2026-12-09', '1900-01-01 22:30:00', 1, 1, '11', '20', '1', 'B200', 'Bar', 120.50, 120.50, 'TL', 0, 0, 'AYSE'),
    ('2026-12-09', '1900-01-01 12:00:00', 2, 2, '10', '36', '1', 'A101', 'Öğle Yemeği', 300.00, 300.00, 'TL', 0, 0, 'MEHMET');
INSERT INTO rezonodeme VALUES (1, 4, '2026-11-20', '63', 'A', 'Ön ödeme', -100, 'EUR', -100, 'AYSE', 3);
INSERT INTO stokgrup VALUES ('ICE', 'İçecekler'), ('YEM', 'Yemekler');
INSERT INTO stok VALUES (1, 'CAY', 'Çay', 'ICE', 15.00, '10,11'), (2, 'KOLA', 'Kola', 'ICE', 40.00, '11'), (3, 'KOFTE', 'Köfte', 'YEM', 250.00, '10');
INSERT INTO adisyon VALUES (1, '2026-12-09', '10', 'A100', 'G1', 'M1', '2026-12-09 20:00:00', 2, 265.00, 1, 1, '**1234', '1'),
    (2, '2026-12-10', '11', 'B200', 'G2', 'B2', '2026-12-10 21:15:00', 1, 40.00, 2, 1, '**1234', '1'),
    (3, '2026-12-10', '10', 'A102', 'G1', 'M3', '2026-12-10 12:30:00', 3, 530.00, 3, 0, NULL, NULL);
INSERT INTO masalar VALUES ('10', 'M1', 4, 10, 10, 1, 'Pencere'), ('10', 'M2', 2, 10, 60, 0, 'Orta'), ('10', 'M3', 6, 60, 10, 1, 'Teras'),
    ('11', 'B2', 2, 20, 20, 1, 'Bar');
